using HarmonyLib;

namespace VeryBalancedRoundsMod.Patches {
    // Keeps a round's trail size from dropping below a small minimum.
    [HarmonyPatch(typeof(RayCastTrail), "Start")]
    static class RayCastTrail_Start_Patch {
        internal const float MinimumSize = 0.05f;

        static void Postfix(RayCastTrail __instance) {
            // Raised only when below 0.05; larger trails keep their size.
            if (__instance != null && __instance.size < MinimumSize) __instance.size = MinimumSize;
        }
    }
}
