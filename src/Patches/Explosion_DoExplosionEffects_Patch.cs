using HarmonyLib;
using System;
using UnityEngine;

namespace VeryBalancedRoundsMod.Patches
{
    // Flags, while an explosion plays its effects, whether its object is a
    // clone of the E_ToxicCloud prefab. The Finalizer clears the flag after
    // every call, also when the call throws.
    [HarmonyPatch(typeof(Explosion), "DoExplosionEffects")]
    internal static class Explosion_DoExplosionEffects_Patch
    {
        /// <summary>
        /// Matched by prefix because instantiated copies carry a suffix on the prefab name.
        /// </summary>
        private const string ToxicCloudPrefab = "E_ToxicCloud";

        internal static bool ToxicCloud
        {
            get;
            private set;
        }

        private static void Prefix(Explosion __instance)
        {
            // The flag is static and holds for one call at a time. A null instance clears it.
            ToxicCloud = __instance != null
                && __instance.gameObject.name.StartsWith(ToxicCloudPrefab, StringComparison.Ordinal);
        }

        private static void Finalizer()
        {
            ToxicCloud = false;
        }
    }
}
