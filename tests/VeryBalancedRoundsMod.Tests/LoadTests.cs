/*
 * Checks that loading the plugin built all its cards only after rarities existed, registered its
 * game-mode hooks once, and applied every Harmony patch class in its assembly. The first test
 * reads what startup left behind, through the shared fixture and the card lookups. The second
 * walks every type that carries Harmony attributes, resolves the method it targets, and checks
 * that the mod's id is among that method's patch owners.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using HarmonyLib;
using RarityLib.Utils;
using UnboundLib;
using UnboundLib.GameModes;
using UnityEngine.UI;
using Xunit;

namespace VeryBalancedRoundsMod.Tests
{
    // Job 1: load.
    public class LoadTests : TestGame
    {
        /// <summary>
        /// Shared startup state; its count of cards built before rarities must be zero.
        /// </summary>
        private readonly ModFixture fixture;

        public LoadTests(ModFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void StartWaitsForRaritiesThenBuildsEveryCard()
        {
            Assert.Equal(0, fixture.BuiltBeforeRarities);
            List<CardInfo> cards = ModCards();
            Assert.Equal(78, cards.Select(c => c.cardName).Distinct().Count());
            foreach (CardInfo card in cards)
            {
                // FindCard returns one card per name, so a second card sharing a name fails here
                // even though the distinct count above still reads 78.
                Assert.Same(card, CardTools.FindCard(card.cardName));
                Assert.Equal(8, card.cardArt.GetComponent<Image>().sprite.texture.width);
            }
            CardInfo.Rarity legendary = RarityUtils.GetRarity("Legendary");
            // Legendary must resolve to its own rarity; if it fell back to Rare, the checks below
            // could pass on plain Rare cards.
            Assert.NotEqual(CardInfo.Rarity.Rare, legendary);
            foreach (string title in new[] { "GJ", "Hollow Purple", "Icon of Sin", "Killdozer" })
                Assert.Equal(legendary, CardTools.FindCard(title).rarity);
            Assert.Equal(CardInfo.Rarity.Rare, CardTools.FindCard("Gambler").rarity);

            // Exactly one handler on each hook means startup registered it once, not twice.
            Assert.Single(GameModeManager.Hooks["PointStart"]);
            Assert.Single(GameModeManager.Hooks["PickEnd"]);
            Assert.Equal(new[] { "Seldatro" }, Unbound.Credits[VeryBalancedPlugin.ModName]);
        }

        [Fact]
        public void AwakePatchesEveryTarget()
        {
            int patched = 0;
            foreach (System.Type type in typeof(VeryBalancedPlugin).Assembly.GetTypes())
            {
                List<HarmonyMethod> attributes = HarmonyMethodExtensions.GetFromType(type);
                // Types without Harmony attributes are not patches and are not counted.
                if (attributes.Count == 0)
                    continue;
                MethodBase target = Target(type, HarmonyMethod.Merge(attributes));
                Assert.NotNull(target);
                Assert.Contains(VeryBalancedPlugin.ModId, Harmony.GetPatchInfo(target).Owners);
                patched++;
            }
            // The number of patch classes found; adding or removing one means updating it.
            Assert.Equal(33, patched);
        }

        /// <summary>
        /// A static TargetMethod on the patch class wins; otherwise the merged attributes give the
        /// declaring type and name, plus argument types to pick an overload.
        /// </summary>
        private static MethodBase Target(System.Type patch, HarmonyMethod info)
        {
            MethodInfo targetMethod = AccessTools.Method(patch, "TargetMethod");
            if (targetMethod != null)
                return (MethodBase)targetMethod.Invoke(null, null);
            return info.methodType == MethodType.Getter
                ? AccessTools.PropertyGetter(info.declaringType, info.methodName)
                : AccessTools.Method(info.declaringType, info.methodName, info.argumentTypes);
        }
    }
}
