using HarmonyLib;

namespace VeryBalancedRoundsMod.Patches {
    // Marks a hit that arrives through RPCA_SendTakeDamage, so TakeDamage does not scale it a second time.
    [HarmonyPatch(typeof(HealthHandler), "RPCA_SendTakeDamage")]
    static class HealthHandler_RPCA_SendTakeDamage_Patch {
        /// <summary>
        /// True only while RPCA_SendTakeDamage runs; the finalizer clears it even if the method
        /// throws.
        /// </summary>
        internal static bool Running { get; private set; }
        static void Prefix() => Running = true;
        static void Finalizer() => Running = false;
    }
}
