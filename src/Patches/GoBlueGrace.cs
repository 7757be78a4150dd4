using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace VeryBalancedRoundsMod.Patches {
    // Go Blue: once per point, a holder's death is hidden from the alive checks for 2.5 seconds and then reported again.
    internal static class GoBlueGrace {
        // Keyed by playerID with a per-player generation, so an expiry from an earlier grace
        // cannot clear a newer one.
        static readonly HashSet<int> graced = new HashSet<int>();
        /// <summary>
        /// Cleared only by ResetForPoint, so a holder gets one grace per point however often they
        /// die.
        /// </summary>
        static readonly HashSet<int> usedThisPoint = new HashSet<int>();
        static readonly Dictionary<int, int> activeGeneration = new Dictionary<int, int>();
        /// <summary>
        /// Only ever increases, so an older Expire's generation never matches a later grace.
        /// </summary>
        static int nextGeneration;

        // Called from the PlayerDied prefix.
        internal static void TryBegin(Player player) {
            // The PlayerDied prefix starts a grace only for a player already flagged dead.
            if (player == null || player.data == null || !player.data.dead) return;
            if (!CardTools.HasCard(player, "Go Blue")) return;
            if (usedThisPoint.Contains(player.playerID)) return;

            usedThisPoint.Add(player.playerID);
            graced.Add(player.playerID);
            int generation = ++nextGeneration;
            activeGeneration[player.playerID] = generation;
            // Without the plugin instance no expiry is scheduled, and the player stays graced
            // until ResetForPoint.
            if (VeryBalancedPlugin.Instance != null) VeryBalancedPlugin.Instance.StartCoroutine(Expire(player, player.playerID, generation));
        }

        static IEnumerator Expire(Player player, int playerID, int generation) {
            yield return new WaitForSeconds(Cards.GoBlueCard.GraceSeconds);
            // A newer grace owns this player now.
            if (!activeGeneration.TryGetValue(playerID, out int current) || current != generation) yield break;
            // Removed before the alive check and PlayerDied below, so both see the player as dead.
            // Used this point, so PlayerDied starts no second grace.
            activeGeneration.Remove(playerID);
            graced.Remove(playerID);
            // A player no longer dead when the grace ends is not reported.
            if (player == null || player.data == null || !player.data.dead) yield break;
            if (PlayerManager.instance == null) yield break;

            // The grace expiring after the round already ended would re-run PlayerDied against the player's
            // next-round state.
            if (PlayerManager.instance.TeamsAlive() == 0) yield break;

            PlayerManager.instance.PlayerDied(player);
        }

        // Marks every graced dead player alive; returns the ones flipped so they can be restored.
        internal static List<CharacterData> Suspend() {
            // null means nothing was flipped; Restore accepts null.
            if (graced.Count == 0) return null;
            List<CharacterData> flipped = null;
            List<Player> all = CardTools.AllPlayers();
            for (int i = 0; i < all.Count; i++) {
                Player player = all[i];
                if (player == null || player.data == null) continue;
                if (!player.data.dead) continue;
                if (!graced.Contains(player.playerID)) continue;
                // Only dead graced players are flipped and listed, so Restore sets back exactly
                // what changed.
                player.data.dead = false;
                if (flipped == null) flipped = new List<CharacterData>();
                flipped.Add(player.data);
            }
            return flipped;
        }

        internal static void Restore(List<CharacterData> flipped) {
            if (flipped == null) return;
            for (int i = 0; i < flipped.Count; i++) flipped[i].dead = true;
        }

        internal static void ResetForPoint() {
            graced.Clear();
            usedThisPoint.Clear();
            activeGeneration.Clear();
        }
    }
}
