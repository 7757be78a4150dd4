using System.Collections.Generic;
using HarmonyLib;
using UnityEngine;
using VeryBalancedRoundsMod.Cards;

namespace VeryBalancedRoundsMod.Patches {
    // Per-round card effects, applied as each projectile's stats are set.
    [HarmonyPatch(typeof(Gun), "ApplyProjectileStats")]
    static class Gun_ApplyProjectileStats_Patch {
        /// <summary>
        /// True only while ApplyProjectileStats runs; the finalizer clears it even if the method
        /// throws.
        /// </summary>
        internal static bool Running { get; private set; }
        static void Prefix() => Running = true;
        static void Finalizer() => Running = false;

        /// <summary>
        /// Last forced block time per playerID, shared by all of that player's guns.
        /// </summary>
        static readonly Dictionary<int, float> lastForcedBlock = new Dictionary<int, float>();

        static void Postfix(Gun __instance, GameObject obj, float randomSeed) {
            if (obj == null || __instance == null) return;
            Player player = __instance.player;
            if (player == null) return;

            // The component checks keep a round from gaining a second copy if its stats are
            // applied again.
            if (CardTools.HasCard(player, "Projectile Dysfunction") && obj.GetComponent<WanderingBullet>() == null) {
                obj.AddComponent<WanderingBullet>().Init(randomSeed);
            }

            if (CardTools.HasCard(player, "Invisible Bullets") && obj.GetComponent<InvisibleBullet>() == null) {
                obj.AddComponent<InvisibleBullet>();
            }

            // Icon of Sin: the round's force grows with the ramp.
            if (CardTools.HasCard(player, "Icon of Sin")) {
                IconOfSinRamp ramp = IconOfSinRamp.On(player);
                MoveTransform move = obj.GetComponent<MoveTransform>();
                if (ramp != null && move != null) move.localForce *= ramp.Growth;
            }

            // The Block Build Special: every shot triggers the block's effects, at most once every 0.1 seconds.
            if (CardTools.HasCard(player, "The Block Build Special") && player.data != null && player.data.block != null) {
                float last;
                // A player's first shot always triggers. After that, shots under 0.1 s after the
                // last trigger are skipped: a trigger at 0.00 s allows one at 0.10 s but not at
                // 0.05 s.
                if (!lastForcedBlock.TryGetValue(player.playerID, out last) || Time.time - last >= 0.1f) {
                    lastForcedBlock[player.playerID] = Time.time;
                    ForceBlockEffects(player);
                }
            }
        }

        static void ForceBlockEffects(Player player) {
            // With Portal Gun, the owner is moved to the aim point first.
            if (CardTools.HasCard(player, "Portal Gun") && CardTools.IsMine(player)) {
                // Only the owning client teleports. RPCA_DoBlock is called as a plain method, so
                // it runs only on the client that reaches it.
                PlayerPhysics.Teleport(player, PortalGunCard.AimPoint(player.data));
            }
            player.data.block.RPCA_DoBlock(true, true, BlockTrigger.BlockTriggerType.Empower, Vector3.zero, true);
        }
    }
}
