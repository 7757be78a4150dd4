using HarmonyLib;
using UnityEngine;
using VeryBalancedRoundsMod.Cards;

namespace VeryBalancedRoundsMod.Patches {
    // A rooted Tree cannot jump; Drone Strike adds an air jump.
    [HarmonyPatch(typeof(PlayerJump), "Jump")]
    static class PlayerJump_Jump_Patch {
        // Drone Strike grants an extra air jump when player has none left
        static bool Prefix(CharacterData ___data, bool forceJump) {
            if (___data == null || ___data.player == null) return true;
            Player player = ___data.player;

            // Returning false skips Jump, so a rooted player cannot jump, even when the jump is
            // forced.
            if (TreeCard.IsRooted(player)) return false;

            // Forced jumps are left alone. Every other attempt with no jumps left is granted one.
            if (!forceJump && ___data.currentJumps <= 0 && CardTools.HasCard(player, "Drone Strike")) {
                ___data.currentJumps = 1;
            }
            return true;
        }
    }
}
