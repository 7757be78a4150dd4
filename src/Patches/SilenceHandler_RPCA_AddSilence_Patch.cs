/*
 * Harmony skips the original RPCA_AddSilence when this prefix returns false, which happens exactly
 * when HasCard finds Loud on the player.
 */
using HarmonyLib;

namespace VeryBalancedRoundsMod.Patches {
    // Loud: an incoming Silence is never applied.
    [HarmonyPatch(typeof(SilenceHandler), "RPCA_AddSilence")]
    static class SilenceHandler_RPCA_AddSilence_Patch {
        static bool Prefix(SilenceHandler __instance) {
            var player = __instance == null ? null : __instance.GetComponent<Player>();
            return !CardTools.HasCard(player, "Loud");
        }
    }
}
