using HarmonyLib;
using UnityEngine;

namespace VeryBalancedRoundsMod.Patches {
    // Loud: any silence that still took hold is stopped right away.
    [HarmonyPatch(typeof(SilenceHandler), "Update")]
    static class SilenceHandler_Update_Patch {
        static void Postfix(SilenceHandler __instance, CharacterData ___data) {
            if (___data == null || !___data.isSilenced) return;
            // Stops silences that arrive without RPCA_AddSilence; runs after every Update while
            // silenced.
            if (CardTools.HasCard(___data.player, "Loud")) __instance.StopSilence();
        }
    }
}
