using RarityLib.Utils;
using UnityEngine;

namespace VeryBalancedRoundsMod.Patches
{
    // Relative rarity weights as registered with RarityLib.
    internal static class Rarities
    {
        /// <summary>
        /// TopRarityDraw treats lower values as rarer. Any exception from RarityLib falls back to
        /// the vanilla table.
        /// </summary>
        internal static float Weight(CardInfo.Rarity rarity)
        {
            try
            {
                return RarityUtils.GetRarityData(rarity).relativeRarity;
            }
            catch (System.Exception)
            {
                // Falls back to the vanilla weights when RarityLib has no data
                // for the rarity.
                return VanillaWeight(rarity);
            }
        }

        private static float VanillaWeight(CardInfo.Rarity rarity)
        {
            switch (rarity)
            {
                case CardInfo.Rarity.Uncommon:
                    return 0.4f;
                case CardInfo.Rarity.Rare:
                    return 0.1f;
                // Common and any other rarity weigh 1.
                default:
                    return 1f;
            }
        }
    }
}
