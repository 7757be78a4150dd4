using UnboundLib.Cards;
using UnityEngine;

namespace VeryBalancedRoundsMod.Cards {
    /// <summary>
    /// Base of every card in the mod: the stat-line helpers, the Legendary rarity, luck, and the
    /// player registration that the round patches read.
    /// </summary>
    public abstract class VeryBalancedCard : CustomCard {
        protected static readonly CardInfoStat[] NoStats = new CardInfoStat[0];

        /// <summary>
        /// Extra weight on the rare tiers while its holder picks; Luck.Of sums it over held cards.
        /// </summary>
        internal virtual float Luck => 0f;

        /// <summary>
        /// RarityLib's "Legendary" rarity, looked up when a card asks for it.
        /// </summary>
        protected static CardInfo.Rarity Legendary => RarityLib.Utils.RarityUtils.GetRarity("Legendary");

        protected static CardInfoStat Stat(string stat, string amount, bool positive, CardInfoStat.SimpleAmount simpleAmount) {
            return new CardInfoStat {
                stat = stat,
                amount = amount,
                positive = positive,
                simepleAmount = simpleAmount,
            };
        }

        /// <summary>
        /// True while ModdingUtils re-adds the cards this player already holds.
        /// </summary>
        protected static bool IsBeingReassigned(Player player) {
            return ModdingUtils.Utils.Cards.instance != null
                && ModdingUtils.Utils.Cards.instance.IsReassigning(player);
        }

        public override void OnAddCard(Player player,
                                       Gun gun,
                                       GunAmmo gunAmmo,
                                       CharacterData data,
                                       HealthHandler health,
                                       Gravity gravity,
                                       Block block,
                                       CharacterStatModifiers characterStats) {
            // The Infinity and Garlic patch finds holders through the registry.
            PlayerRegistry.Register(player);
        }

        protected override GameObject GetCardArt() => CardArt.For(GetTitle());
        protected override string GetModName() => VeryBalancedPlugin.ModInitials;
    }
}
