/*
 * Rescales the gun's used-cooldown result per player in a fixed order. A divide grows with
 * PointTimer.Elapsed, a multiply by IconOfSinRamp.Shrink follows, then a Last Breath divide and
 * finally C-Ram squaring. Because the steps compound, reordering them changes the final value.
 */
using HarmonyLib;
using System.Reflection.Emit;
using UnityEngine;

namespace VeryBalancedRoundsMod.Patches
{
    [HarmonyPatch(typeof(Gun), "usedCooldown", MethodType.Getter)]
    internal static class Gun_UsedCooldown_Patch
    {
        private static void Postfix(Gun __instance, ref float __result)
        {
            Player ownPlayer = __instance.player;
            if (ownPlayer == null)
                return;

            int stacks = CardTools.CountCards(ownPlayer, "Rev Up");
            if (stacks > 0)
            {
                PointTimer timer = ownPlayer.GetComponent<PointTimer>();
                if (timer != null)
                {
                    // Divides by 1.05 raised to elapsed time times stacks; e.g. 2 stacks after 10
                    // elapsed gives 1.05^20 ≈ 2.65.
                    float shrink = Mathf.Pow(1.05f, timer.Elapsed * stacks);
                    if (shrink > 0f)
                        __result /= shrink;
                }
            }

            if (CardTools.HasCard(ownPlayer, "Icon of Sin"))
            {
                IconOfSinRamp ramp = IconOfSinRamp.On(ownPlayer);
                if (ramp != null)
                    __result *= ramp.Shrink;
            }

            // Last Breath doubles the firing rate.
            if (LastBreath.IsActiveOn(ownPlayer))
                __result /= LastBreath.BuffMultiplier;

            // C-Ram squares the cooldown (over 0.3) once per stack, except while
            // projectile stats are being applied, and never goes below a floor.
            int ramCount = CardTools.CountCards(ownPlayer, "C-Ram");
            if (ramCount > 0 && __result > 0f && !Gun_ApplyProjectileStats_Patch.Running)
            {
                // Each pass maps c to c²/0.3, so 0.6 becomes 1.2 and 0.15 becomes 0.075; the loop
                // stops early once the value is infinite.
                for (int i = 0; i < ramCount && !float.IsInfinity(__result); i++)
                    __result = __result * __result / 0.3f;

                if (__result < 0.0001f)
                    __result = 0.0001f;
            }
        }
    }
}
