using HarmonyLib;
using UnityEngine;
using VeryBalancedRoundsMod.Cards;

namespace VeryBalancedRoundsMod.Patches {
    // Last Breath, the Artifacts, Onceler and Bird Killer at DoDamage.
    [HarmonyPatch(typeof(HealthHandler), "DoDamage")]
    static class HealthHandler_DoDamage_Patch {
        /// <summary>
        /// A count is saved only when it is above zero, so -1 cannot clash with a real saved count.
        /// </summary>
        const int NoRespawnOverride = -1;

        // A prefix with a state, so the postfix can undo the respawn override.
        static bool Prefix(HealthHandler __instance, ref Vector2 damage, Player damagingPlayer, out int __state) {
            __state = NoRespawnOverride;

            CharacterData data = __instance.GetComponent<CharacterData>();
            if (data == null) return true;
            Player player = data.player;

            // Last Breath: the player is invincible.
            if (LastBreath.IsActiveOn(player)) return false;

            // Rare Artifact / Legendary Artifact: damage taken is reduced.
            if (CardTools.HasCard(player, "Rare Artifact")) damage *= 0.8f;
            // The two stack: holding both leaves 0.8 × 0.6 = 0.48 of the damage.
            if (CardTools.HasCard(player, "Legendary Artifact")) damage *= 0.6f;
            // Quarovan's Wire Management: once per point, a killing hit leaves the holder at 1 health.
            XanesWireManagementCard.Guard(player, ref damage);

            // Everything below applies only to hostile damage.
            if (!CardTools.IsHostile(damagingPlayer, player)) return true;

            // Onceler: a hit on a Tree holder is fatal, unless that player carries The Lorax.
            if (CardTools.HasCard(damagingPlayer, "Onceler") && CardTools.HasCard(player, "Tree") && !CardTools.HasCard(player, "The Lorax")) {
                // Direction keeps the hit's heading and falls back to up for zero damage, so the
                // fatal value always points somewhere.
                damage = Direction(damage) * CardTools.LethalDamage;
            }

            // Bird Killer: the hit player has no respawns while the damage is dealt.
            if (CardTools.HasCard(damagingPlayer, "Bird Killer") && data.stats != null && data.stats.remainingRespawns > 0) {
                // Saved here and put back by the postfix once DoDamage has run with no respawns
                // left.
                __state = data.stats.remainingRespawns;
                data.stats.remainingRespawns = 0;
            }
            return true;
        }

        static void Postfix(HealthHandler __instance, int __state) {
            // Nothing was overridden, so nothing needs restoring.
            if (__state == NoRespawnOverride) return;
            CharacterData data = __instance.GetComponent<CharacterData>();
            if (data != null && data.stats != null) {
                data.stats.remainingRespawns = __state;
            }
        }

        static Vector2 Direction(Vector2 damage) {
            return damage == Vector2.zero ? Vector2.up : damage.normalized;
        }
    }
}
