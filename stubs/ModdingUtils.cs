// Stand-in for ModdingUtils, a helper library for the game's mods: a small working replacement written from
// the mod's calls (adding cards to a player, pick legality, the weighted card draw). Not the library.
using System.Collections.Generic;
using RarityLib.Utils;
using UnityEngine;

namespace ModdingUtils.Utils
{
    public class Cards
    {
        public static readonly Cards instance = new Cards();

        private readonly HashSet<Player> reassigning = new HashSet<Player>();

        /// <summary>Adds each card through its ApplyCardStats; reassign marks a re-add of cards already held.</summary>
        public void AddCardsToPlayer(Player player, CardInfo[] cards, bool reassign, string[] twoLetterCodes,
            float[] forceDisplays, float[] forceDisplayDelays, bool addToCardBar)
        {
            if (reassign)
                reassigning.Add(player);
            try
            {
                foreach (CardInfo card in cards)
                    card.GetComponent<ApplyCardStats>().Pick(player);
            }
            finally
            {
                if (reassign)
                    reassigning.Remove(player);
            }
        }

        public bool IsReassigning(Player player)
        {
            return player != null && reassigning.Contains(player);
        }

        /// <summary>A card that is not allowMultiple is refused once held.</summary>
        public bool PlayerIsAllowedCard(Player player, CardInfo card)
        {
            if (card == null)
                return false;
            if (card.allowMultiple || player == null || player.data == null)
                return true;
            foreach (CardInfo held in player.data.currentCards)
            {
                if (held != null && held.cardName == card.cardName)
                    return false;
            }
            return true;
        }
    }
}

namespace ModdingUtils.Patches
{
    public static class CardChoicePatchGetRanomCard
    {
        /// <summary>A draw weighted by each card's rarity weight times its card modifier.</summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static GameObject OrignialGetRanomCard(CardInfo[] cards)
        {
            if (cards == null || cards.Length == 0)
                return null;
            var weights = new float[cards.Length];
            float total = 0f;
            for (int i = 0; i < cards.Length; i++)
            {
                if (cards[i] == null)
                    continue;
                weights[i] = RarityUtils.GetRarityData(cards[i].rarity).calculatedRarity
                    * RarityUtils.GetCardRarityModifier(cards[i]);
                total += weights[i];
            }
            float roll = Random.Range(0f, total);
            for (int i = 0; i < cards.Length; i++)
            {
                roll -= weights[i];
                if (weights[i] > 0f && roll <= 0f)
                    return cards[i].gameObject;
            }
            return null;
        }
    }
}
