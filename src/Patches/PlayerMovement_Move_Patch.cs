/*
 * Scales movementSpeed on the stats component only while PlayerMovement.Move runs. The prefix
 * saves the original speed in static fields and writes the scaled one; the finalizer writes the
 * saved value back, even if Move throws.
 */
using HarmonyLib;
using UnityEngine;
using VeryBalancedRoundsMod.Cards;

namespace VeryBalancedRoundsMod.Patches {
    // Movement speed is scaled for the duration of Move by Icon of Sin, Particle Accelerator and Tree.
    [HarmonyPatch(typeof(PlayerMovement), "Move")]
    static class PlayerMovement_Move_Patch {
        static CharacterStatModifiers scaled;
        static float original;

        static void Prefix(CharacterData ___data, CharacterStatModifiers ___stats) {
            scaled = null;
            if (___data == null || ___stats == null) return;
            float multiplier = SpeedMultiplier(___data.player);
            // The prefix clears scaled first, so the finalizer restores nothing when this call did
            // not scale. A multiplier of exactly 1, NaN or infinity leaves speed untouched.
            if (multiplier == 1f || float.IsNaN(multiplier) || float.IsInfinity(multiplier)) return;
            scaled = ___stats;
            original = ___stats.movementSpeed;
            ___stats.movementSpeed = original * multiplier;
        }

        static void Finalizer() {
            if (scaled == null) return;
            scaled.movementSpeed = original;
            scaled = null;
        }

        static float SpeedMultiplier(Player player) {
            if (player == null) return 1f;
            float multiplier = 1f;
            if (CardTools.HasCard(player, "Icon of Sin")) {
                IconOfSinRamp ramp = IconOfSinRamp.On(player);
                if (ramp != null) multiplier *= ramp.Growth;
            }
            ParticleAccelerator accelerator = player.GetComponent<ParticleAccelerator>();
            if (accelerator != null) multiplier *= accelerator.SpeedMultiplier;
            // Tree: a rooted player barely moves.
            if (TreeCard.IsRooted(player)) multiplier *= 0.001f;
            // The factors multiply and are then capped at 1000. For example, a growth of 2 and an
            // accelerator multiplier of 1.5 give 3, and a rooted player turns that into 0.003.
            return Mathf.Min(multiplier, 1000f);
        }
    }
}
