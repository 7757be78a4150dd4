/*
 * Shared helpers over game state: counting a player's held cards by name, checking ownership,
 * liveness and hostility, finding a card definition, and killing a player over the network.
 * Counting uses the exact display name and includes duplicates, and the other files here use it to
 * scale effects per copy held. Kill and KillInstantly share the same guards. They act only on the
 * client that owns the player, only while that player is fighting, and only while the point is
 * still undecided.
 */
using System.Collections.Generic;
using UnityEngine;
using UnboundLib;
using UnboundLib.Utils;

namespace VeryBalancedRoundsMod
{
    internal static class CardTools
    {
        internal const float LethalDamage = 1e6f;
        /// <summary>
        /// Gun.damage is treated as a multiplier of this base; a gun damage of 1.5 gives 1.5 × 55 =
        /// 82.5 in BulletDamage.
        /// </summary>
        internal const float BaseBulletDamage = 55f;

        /// <summary>
        /// The match is exact and case-sensitive on cardName, and every copy counts, so two copies
        /// give 2; a missing player, data or card list gives 0.
        /// </summary>
        internal static int CountCards(Player player, string cardName)
        {
            if (player == null || player.data == null || player.data.currentCards == null)
                return 0;

            int count = 0;
            var cards = player.data.currentCards;
            for (int i = 0; i < cards.Count; i++)
            {
                if (cards[i] != null && cards[i].cardName == cardName)
                    count++;
            }
            return count;
        }

        internal static bool HasCard(Player player, string cardName)
        {
            return CountCards(player, cardName) > 0;
        }

        /// <summary>
        /// Compares player IDs only, not teams, so any two distinct players count as hostile and no
        /// player is hostile to itself.
        /// </summary>
        internal static bool IsHostile(Player attacker, Player victim)
        {
            return attacker != null && victim != null && attacker.playerID != victim.playerID;
        }

        internal static bool IsMine(Player player)
        {
            return player != null && player.data != null && player.data.view != null && player.data.view.IsMine;
        }

        internal static bool IsFighting(Player player)
        {
            return player != null && player.data != null && player.data.isPlaying && !player.data.dead;
        }

        /// <summary>
        /// Returns the manager's own list, not a copy, so callers must not change it; with no
        /// manager it returns a fresh empty list.
        /// </summary>
        internal static List<Player> AllPlayers()
        {
            if (PlayerManager.instance == null || PlayerManager.instance.players == null)
                return new List<Player>();
            return PlayerManager.instance.players;
        }

        /// <summary>
        /// A match on the GameObject name wins wherever it appears; a match on the display name is
        /// kept only as a fallback, and only the first such match is kept. Both comparisons ignore
        /// case, and the method returns null when neither matches.
        /// </summary>
        internal static CardInfo FindCard(string cardName)
        {
            CardInfo fallback = null;
            foreach (var card in CardManager.cards.Values)
            {
                CardInfo info = card == null ? null : card.cardInfo;
                if (info == null)
                    continue;

                if (string.Equals(info.gameObject.name, cardName, System.StringComparison.OrdinalIgnoreCase))
                    return info;

                if (fallback == null && string.Equals(info.cardName, cardName, System.StringComparison.OrdinalIgnoreCase))
                    fallback = info;
            }
            return fallback;
        }

        internal static float BulletDamage(Player player)
        {
            if (player == null || player.data == null || player.data.weaponHandler == null)
                return 0f;
            Gun gun = player.data.weaponHandler.gun;
            return gun == null ? 0f : gun.damage * BaseBulletDamage;
        }

        /// <summary>
        /// True once fewer than two teams are alive.
        /// </summary>
        internal static bool PointDecided()
        {
            return PlayerManager.instance != null && PlayerManager.instance.TeamsAlive() < 2;
        }

        /// <summary>
        /// Sends the damage RPC to all clients with an upward vector of LethalDamage at the
        /// player's position, unlike KillInstantly, which calls the death RPC directly.
        /// </summary>
        internal static void Kill(Player player)
        {
            if (!IsMine(player) || !IsFighting(player) || player.data.view == null)
                return;
            if (PointDecided())
                return;

            player.data.view.RPC("RPCA_SendTakeDamage", Photon.Pun.RpcTarget.All,
                new Vector2(0f, LethalDamage), (Vector2)player.transform.position, true, -1);
        }

        internal static void KillInstantly(Player player)
        {
            if (!IsMine(player) || !IsFighting(player) || player.data.view == null)
                return;
            if (PointDecided())
                return;

            // Skips damage entirely and sends the death RPC with a downward direction.
            player.data.view.RPC("RPCA_Die", Photon.Pun.RpcTarget.All, Vector2.down);
        }
    }
}
