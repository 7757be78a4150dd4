// Stand-in for RarityLib, the game's rarity library: a small working replacement written from the mod's calls.
// Rarities past the game's three are further values of CardInfo.Rarity. Not the library.
using System.Collections.Generic;
using System.Linq;

namespace RarityLib.Utils
{
    public class Rarity
    {
        public string name;
        public CardInfo.Rarity value;
        /// <summary>The registered weight; lower is rarer.</summary>
        public float relativeRarity;
        /// <summary>The weight draws use; others may raise it for a while.</summary>
        public float calculatedRarity;
    }

    public static class RarityUtils
    {
        /// <summary>Every rarity, keyed by its CardInfo.Rarity value.</summary>
        public static readonly Dictionary<int, Rarity> Rarities = new Dictionary<int, Rarity>();

        /// <summary>The game's three rarities keep their values; later ones follow them.</summary>
        public static CardInfo.Rarity AddRarity(string name, float relativeRarity)
        {
            Rarity existing = Rarities.Values.FirstOrDefault(r => r.name == name);
            if (existing != null)
                return existing.value;
            var rarity = new Rarity
            {
                name = name,
                value = (CardInfo.Rarity)Rarities.Count,
                relativeRarity = relativeRarity,
                calculatedRarity = relativeRarity,
            };
            Rarities[(int)rarity.value] = rarity;
            return rarity.value;
        }

        /// <summary>Throws for a rarity that was never registered.</summary>
        public static Rarity GetRarityData(CardInfo.Rarity rarity)
        {
            return Rarities[(int)rarity];
        }

        public static CardInfo.Rarity GetRarity(string name)
        {
            return Rarities.Values.First(r => r.name == name).value;
        }

        /// <summary>No card here carries a weight factor of its own.</summary>
        public static float GetCardRarityModifier(CardInfo card)
        {
            return 1f;
        }
    }
}
