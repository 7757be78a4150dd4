/*
 * Hands each received chat message and its sender view ID to DeathNoteCard.Read before the
 * original chat handler runs.
 */
using HarmonyLib;
using System;
using UnityEngine;

namespace VeryBalancedRoundsMod.Patches
{
    // Death Note reads every chat message as it is received.
    [HarmonyPatch(typeof(DevConsole), "RPCA_SendChat")]
    internal static class DevConsole_RPCA_SendChat_Patch
    {
        private static void Prefix(string message, int playerViewID)
        {
            // Exceptions are logged and swallowed, so a failing read never stops the original
            // handler from running.
            try
            {
                Cards.DeathNoteCard.Read(message, playerViewID);
            }
            catch (Exception exception)
            {
                Debug.LogError($"[{VeryBalancedPlugin.ModName}] Death Note could not read a chat message: {exception}");
            }
        }
    }
}
