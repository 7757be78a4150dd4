using HarmonyLib;
using UnityEngine;

namespace VeryBalancedRoundsMod.Patches {
    // After a stat reset, every stat-reset listener on the player, including inactive ones, reapplies its state.
    [HarmonyPatch(typeof(CharacterStatModifiers), "ResetStats")]
    static class CharacterStatModifiers_ResetStats_Patch {
        static void Postfix(CharacterStatModifiers __instance) {
            if (__instance == null) return;
            // true includes inactive children, so listeners on disabled objects also reapply. As a
            // postfix, reapplied state is not wiped by the reset.
            foreach (IStatReset listener in __instance.GetComponentsInChildren<IStatReset>(true)) {
                listener.OnStatsReset();
            }
        }
    }
}
