using HarmonyLib;

namespace VeryBalancedRoundsMod.Patches {
    // Icon of Sin shrinks the reload time with its ramp; Last Breath halves it.
    [HarmonyPatch(typeof(GunAmmo), "ReloadTime")]
    static class GunAmmo_ReloadTime_Patch {
        /// <summary>
        /// ___gun is the GunAmmo's private gun field, injected by Harmony.
        /// </summary>
        static void Postfix(Gun ___gun, ref float __result) {
            Player player = ___gun == null ? null : ___gun.player;
            if (player == null) return;

            if (CardTools.HasCard(player, "Icon of Sin")) {
                IconOfSinRamp ramp = IconOfSinRamp.On(player);
                if (ramp != null) {
                    // With a Shrink of 0.5, a 2 s reload takes 1 s, and 0.5 s with Last Breath
                    // too.
                    __result *= ramp.Shrink;
                }
            }

            // Last Breath reloads twice as fast.
            if (LastBreath.IsActiveOn(player)) __result /= LastBreath.BuffMultiplier;
        }
    }
}
