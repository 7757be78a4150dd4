using HarmonyLib;
using Photon.Pun;
using UnityEngine;

namespace VeryBalancedRoundsMod.Patches {
    // Per-card damage terms, applied where the damage is dealt.
    [HarmonyPatch(typeof(HealthHandler), "CallTakeDamage")]
    static class HealthHandler_CallTakeDamage_Patch {
        static void Prefix(HealthHandler __instance, ref Vector2 damage, Vector2 position, Player damagingPlayer, bool lethal) {
            // Zero damage stops here, which also keeps the division below from dividing by zero.
            if (damage == Vector2.zero) return;

            CharacterData damaged = __instance.GetComponent<CharacterData>();
            if (damaged == null || damaged.player == null) return;
            Player player = damaged.player;

            // Last Breath: the player takes no damage.
            if (LastBreath.IsActiveOn(player)) {
                damage = Vector2.zero;
                return;
            }

            // Border Hop: out-of-bounds damage is cut to a fifth per card.
            float magnitude = damage.magnitude;
            // Unit direction; the magnitude is rewritten below and recombined with it at the end.
            Vector2 direction = damage / magnitude;
            // No attacker while the out-of-bounds LateUpdate runs marks border damage. Two Border
            // Hop cards leave about 0.04 of it (0.2 × 0.2).
            if (damagingPlayer == null && OutOfBoundsHandler_LateUpdate_Patch.Running) {
                int borderHops = CardTools.CountCards(player, "Border Hop");
                if (borderHops > 0) magnitude *= Mathf.Pow(1f - 0.8f, borderHops);
            }

            // A claimed bullet hit uses the bullet damage rules; any other hostile damage gets the attacker's multiplier.
            bool reachedByBullet = false;
            if (CardTools.IsHostile(damagingPlayer, player)) {
                // A forced crit replaces the damage with the 1000000 sentinel.
                if (BulletHit.TryClaim(damagingPlayer, player, out float impactSpeed, out bool forcedCrit)) {
                    reachedByBullet = true;
                    magnitude = forcedCrit ? CardTools.LethalDamage : DamageMath.BulletDamage(damagingPlayer, player, magnitude, impactSpeed);
                } else {
                    magnitude *= DamageMath.AttackerMultiplier(damagingPlayer, player);
                }
            }

            // Mahoraga's adaptation. Never rewrites a sentinel.
            if (magnitude < 500000f) {
                magnitude *= MahoragaAdaptation.MultiplierFor(player);
            }

            // NaN leaves the damage as it came in; infinity becomes the sentinel.
            if (float.IsNaN(magnitude)) return;
            if (float.IsInfinity(magnitude)) magnitude = CardTools.LethalDamage;

            // 500 Cigarettes: inside a toxic cloud, an unblocked hit heals instead.
            if (Explosion_DoExplosionEffects_Patch.ToxicCloud && CardTools.HasCard(player, "500 Cigarettes")
                    && (damaged.block == null || !damaged.block.IsBlocking())) {
                // The heal uses the fully scaled magnitude.
                CigaretteBurn.SendSmokeHeal(player, magnitude);
                damage = Vector2.zero;
                return;
            }

            // True John Pork: a bullet hit on a blocking player is still sent to every client.
            if (reachedByBullet && damaged.block != null && damaged.block.IsBlocking()
                    && damaged.view != null && CardTools.HasCard(damagingPlayer, "True John Pork")) {
                // Sent already scaled. The TakeDamage patch sees the RPC flag and does not apply
                // Mahoraga's multiplier a second time.
                damaged.view.RPC("RPCA_SendTakeDamage", RpcTarget.All, new object[] { direction * magnitude, position, lethal, damagingPlayer.playerID });
                damage = Vector2.zero;
                return;
            }
            // Only the magnitude has changed; the original direction is kept.
            damage = direction * magnitude;
        }
    }
}
