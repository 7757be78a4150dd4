/*
 * Sets the block cooldown result to zero, after the original runs, for players holding the
 * side-project card; other players keep the computed value.
 */
using HarmonyLib;

namespace VeryBalancedRoundsMod.Patches
{
    [HarmonyPatch(typeof(Block), "Cooldown")]
    internal static class Block_Cooldown_Patch
    {
        private static void Postfix(Block __instance, ref float __result)
        {
            CharacterData data = __instance.GetComponent<CharacterData>();
            if (data == null || data.player == null)
                return;

            if (CardTools.HasCard(data.player, "Jalrano's Side Project"))
                __result = 0f;
        }
    }
}
