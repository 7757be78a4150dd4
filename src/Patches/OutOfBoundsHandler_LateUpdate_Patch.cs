using HarmonyLib;

namespace VeryBalancedRoundsMod.Patches {
    // Marks the out-of-bounds handler's update, so damage dealt from it can be told apart.
    [HarmonyPatch(typeof(OutOfBoundsHandler), "LateUpdate")]
    static class OutOfBoundsHandler_LateUpdate_Patch {
        /// <summary>
        /// True only while the out-of-bounds LateUpdate runs; the finalizer clears it even if the
        /// method throws.
        /// </summary>
        internal static bool Running { get; private set; }
        static void Prefix() => Running = true;
        static void Finalizer() => Running = false;
    }
}
