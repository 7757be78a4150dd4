/*
 * Rewrites the IL of ApplyCardStats.ApplyStats so that each int Mathf.Clamp call whose max
 * argument is loaded as the constant 90 gets int.MaxValue instead. It then logs a warning unless
 * exactly one such site was changed.
 */
using HarmonyLib;
using System.Collections.Generic;
using System.Reflection;
using System.Reflection.Emit;
using UnityEngine;

namespace VeryBalancedRoundsMod.Patches
{
    // Ammo-using cards set maxAmmo through a `Mathf.Clamp(..., 1, 90)`.
    // Only the upper bound lifts; the floor of 1 stays.
    [HarmonyPatch(typeof(ApplyCardStats), "ApplyStats")]
    internal static class ApplyCardStats_AmmoCap_Patch
    {
        internal const int VanillaCap = 90;
        private static readonly MethodInfo clampInt = AccessTools.Method(typeof(Mathf), nameof(Mathf.Clamp), new[] { typeof(int), typeof(int), typeof(int) });

        private static IEnumerable<CodeInstruction> Transpiler(IEnumerable<CodeInstruction> instructions)
        {
            List<CodeInstruction> code = new List<CodeInstruction>(instructions);
            int replaced = 0;

            for (int i = 0; i + 1 < code.Count; i++)
            {
                // Matches only a 90 loaded right before the call, where the last (max) argument
                // sits; a 90 anywhere else stays.
                if (code[i + 1].Calls(clampInt) && code[i].LoadsConstant(VanillaCap))
                {
                    // MoveLabelsFrom keeps any branch targets that pointed at the old load.
                    code[i] = new CodeInstruction(OpCodes.Ldc_I4, int.MaxValue).MoveLabelsFrom(code[i]);
                    replaced++;
                }
            }

            if (replaced != 1)
            {
                Debug.LogWarning($"[VeryBalancedRoundsMod] Expected one 90-round ammo cap in ApplyCardStats.ApplyStats, found {replaced}. The cap may still apply.");
            }

            return code;
        }
    }
}
