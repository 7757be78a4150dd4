/*
 * Turns the luck values on held cards into a bias toward rarer cards while cards are being
 * offered. Of sums the luck over a player's cards, and OfCurrentPicker finds the luck of whoever
 * is picking now. Redraw uses that amount to replace a drawn card with a new weighted draw. In
 * that draw, Rare and rarer tiers, as judged by IsLuckyTier, have their weight multiplied by 1 +
 * luck. Rarity weights come from RarityLib, with fixed fallbacks if its lookups throw.
 */
using System;
using System.Collections.Generic;
using HarmonyLib;
using RarityLib.Utils;
using UnityEngine;
using VeryBalancedRoundsMod.Cards;

namespace VeryBalancedRoundsMod
{
    internal static class Luck
    {
        /// <summary>
        /// Reads CardChoice's private pickerType field, which decides whether pickrID names a
        /// player or a team.
        /// </summary>
        private static readonly AccessTools.FieldRef<CardChoice, PickerType> pickerTypeRef =
            AccessTools.FieldRefAccess<CardChoice, PickerType>("pickerType");

        /// <summary>
        /// Tolerance for comparing float rarity weights, so a tier whose weight equals Rare's still
        /// counts.
        /// </summary>
        private const float SameTier = 0.0001f;

        /// <summary>
        /// Cards without a VeryBalancedCard component add nothing, and each duplicate adds its own
        /// luck.
        /// </summary>
        internal static float Of(Player player)
        {
            if (player == null || player.data == null || player.data.currentCards == null)
                return 0f;

            float total = 0f;
            var cards = player.data.currentCards;
            for (int i = 0; i < cards.Count; i++)
            {
                if (cards[i] == null)
                    continue;
                var vb = cards[i].GetComponent<VeryBalancedCard>();
                if (vb != null)
                    total += vb.Luck;
            }
            return total;
        }

        /// <summary>
        /// Zero when no pick is running. For team picks, the highest luck among that team's players
        /// is used; because best starts at 0, a negative total never lowers the result.
        /// </summary>
        internal static float OfCurrentPicker()
        {
            CardChoice choice = CardChoice.instance;
            if (choice == null || !choice.IsPicking)
                return 0f;

            PickerType type = pickerTypeRef(choice);
            float best = 0f;
            List<Player> players = CardTools.AllPlayers();
            for (int i = 0; i < players.Count; i++)
            {
                Player player = players[i];
                if (player == null)
                    continue;
                bool isPicker = type == PickerType.Player
                    ? player.playerID == choice.pickrID
                    : player.teamID == choice.pickrID;
                if (isPicker)
                    best = Mathf.Max(best, Of(player));
            }
            return best;
        }

        /// <summary>
        /// A tier is lucky when it is Rare or at least as rare, meaning its relative weight is no
        /// greater than Rare's.
        /// </summary>
        internal static bool IsLuckyTier(Rarity rarity)
        {
            return rarity != null && rarity.relativeRarity <= RareWeight() + SameTier;
        }

        private static float RareWeight()
        {
            try
            {
                return RarityUtils.GetRarityData(CardInfo.Rarity.Rare).relativeRarity;
            }
            catch (Exception)
            {
                return 0.1f;
            }
        }

        /// <summary>
        /// Returns drawn unchanged when luck is zero or less, the pool is empty, or no card has a
        /// positive weight. Otherwise the result comes from a fresh draw over the whole pool; with
        /// luck 0.5, for example, each lucky card's weight rises by half.
        /// </summary>
        internal static GameObject Redraw(GameObject drawn, CardInfo[] pool, float luck)
        {
            if (pool == null || pool.Length == 0 || luck <= 0f)
                return drawn;

            var weights = new float[pool.Length];
            float total = 0f;

            for (int i = 0; i < pool.Length; i++)
            {
                CardInfo card = pool[i];
                if (card == null)
                    continue;

                float w;
                bool lucky;
                try
                {
                    Rarity rarity = RarityUtils.GetRarityData(card.rarity);
                    w = rarity.calculatedRarity * RarityUtils.GetCardRarityModifier(card);
                    lucky = IsLuckyTier(rarity);
                }
                catch (Exception)
                {
                    // Fallback weights are 0.4 for Uncommon, 0.1 for Rare and 1 for anything else,
                    // and only Rare counts as lucky.
                    w = card.rarity == CardInfo.Rarity.Rare ? 0.1f
                        : card.rarity == CardInfo.Rarity.Uncommon ? 0.4f : 1f;
                    lucky = card.rarity == CardInfo.Rarity.Rare;
                }

                if (lucky)
                    w *= 1f + luck;

                if (w <= 0f)
                    continue;

                weights[i] = w;
                total += w;
            }

            if (total <= 0f)
                return drawn;

            // Walks the cumulative weights: with weights 1, 1, 2 and a roll of 2.5, the running
            // value goes 1.5, 0.5, -1.5, so the third card is chosen. Entries with zero weight are
            // never picked.
            float roll = UnityEngine.Random.Range(0f, total);
            for (int i = 0; i < pool.Length; i++)
            {
                roll -= weights[i];
                if (weights[i] > 0f && roll <= 0f)
                    return pool[i].gameObject;
            }

            // Reached only if rounding leaves the roll positive after every weight has been
            // subtracted.
            return drawn;
        }
    }
}
