using System.Collections.Generic;
using HarmonyLib;

namespace VeryBalancedRoundsMod.Patches {
    // While a Go Blue grace runs, the alive checks see the graced player as alive; the dead flag is
    // restored before each call returns.
    [HarmonyPatch(typeof(PlayerManager), "TeamsAlive")]
    static class PlayerManager_TeamsAlive_Patch {
        /// <summary>
        /// The flipped list travels through __state, so each call restores exactly the players it
        /// changed.
        /// </summary>
        static void Prefix(out List<CharacterData> __state) { __state = GoBlueGrace.Suspend(); }
        static void Postfix(List<CharacterData> __state) { GoBlueGrace.Restore(__state); }
    }

    /// <summary>
    /// Same pairing for the last-alive queries, so a graced holder's team still counts there.
    /// </summary>
    [HarmonyPatch(typeof(PlayerManager), "GetLastTeamAlive")]
    static class PlayerManager_GetLastTeamAlive_Patch {
        static void Prefix(out List<CharacterData> __state) { __state = GoBlueGrace.Suspend(); }
        static void Postfix(List<CharacterData> __state) { GoBlueGrace.Restore(__state); }
    }

    [HarmonyPatch(typeof(PlayerManager), "GetLastPlayerAlive")]
    static class PlayerManager_GetLastPlayerAlive_Patch {
        static void Prefix(out List<CharacterData> __state) { __state = GoBlueGrace.Suspend(); }
        static void Postfix(List<CharacterData> __state) { GoBlueGrace.Restore(__state); }
    }
}
