/*
 * Cancels Gun.Attack while PatienceCard.IsLocked holds for the gun's player; a null gun or player
 * lets the attack run.
 */
using HarmonyLib;
using UnityEngine;

namespace VeryBalancedRoundsMod.Patches
{
    [HarmonyPatch(typeof(Gun), "Attack")]
    internal static class Gun_Attack_Patch
    {
        private static bool Prefix(Gun __instance)
        {
            Player player = __instance == null ? null : __instance.player;
            return player == null || !Cards.PatienceCard.IsLocked(player);
        }
    }
}
