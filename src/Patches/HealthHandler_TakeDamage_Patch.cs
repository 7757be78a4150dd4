using HarmonyLib;
using UnityEngine;
using VeryBalancedRoundsMod.Cards;

namespace VeryBalancedRoundsMod.Patches {
    // Mahoraga's adaptation and Particle Accelerator's hit count, at the hit itself.
    [HarmonyPatch(typeof(HealthHandler), "TakeDamage", new[] { typeof(Vector2), typeof(Vector2), typeof(Color), typeof(GameObject), typeof(Player), typeof(bool), typeof(bool) })]
    static class HealthHandler_TakeDamage_Patch {
        static void Prefix(HealthHandler __instance, ref Vector2 damage, Player damagingPlayer, bool ignoreBlock) {
            if (damage == Vector2.zero) return;

            CharacterData damaged = __instance.GetComponent<CharacterData>();
            if (damaged == null || damaged.player == null) return;
            // Hits on players not in play, dead, or with physics not simulated count toward
            // neither the adaptation nor the attacker's stack.
            if (!damaged.isPlaying || damaged.dead) return;
            if (damaged.playerVel != null && !simulatedRef(damaged.playerVel)) return;
            // A blocked hit is left alone unless it ignores the block.
            if (!ignoreBlock && damaged.block != null && damaged.block.IsBlocking()) return;
            // Last Breath: the player is invincible and accumulates nothing.
            if (LastBreath.IsActiveOn(damaged.player)) return;

            Player player = damaged.player;

            // Hits that come through RPCA_SendTakeDamage were already scaled in CallTakeDamage.
            // Sentinel-sized damage at 500000 or more is never scaled.
            if (!HealthHandler_RPCA_SendTakeDamage_Patch.Running && damage.magnitude < 500000f) {
                damage *= MahoragaAdaptation.MultiplierFor(player);
            }

            // Registered after the multiplier is applied, so a hit is scaled only by the
            // adaptation from earlier hits.
            MahoragaAdaptation.RegisterHitOn(player);

            // Particle Accelerator: the attacker's stack grows with every hostile hit.
            if (CardTools.IsHostile(damagingPlayer, player) && CardTools.HasCard(damagingPlayer, "Particle Accelerator")) {
                ParticleAccelerator accelerator = damagingPlayer.GetComponent<ParticleAccelerator>();
                if (accelerator != null) accelerator.RegisterHit();
            }
        }

        // Reads PlayerVelocity's private simulated field.
        static readonly AccessTools.FieldRef<PlayerVelocity, bool> simulatedRef = AccessTools.FieldRefAccess<PlayerVelocity, bool>("simulated");
    }
}
