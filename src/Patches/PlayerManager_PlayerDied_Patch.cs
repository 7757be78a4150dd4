using HarmonyLib;

namespace VeryBalancedRoundsMod.Patches {
    // Go Blue: a holder's death starts its grace window.
    [HarmonyPatch(typeof(PlayerManager), "PlayerDied")]
    static class PlayerManager_PlayerDied_Patch {
        /// <summary>
        /// Runs before PlayerDied, so the grace begins while the player is already flagged dead.
        /// </summary>
        static void Prefix(Player player) { GoBlueGrace.TryBegin(player); }
    }
}
