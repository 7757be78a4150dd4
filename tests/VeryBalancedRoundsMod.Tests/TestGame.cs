using System.Collections.Generic;
using System.Linq;
using UnboundLib.Utils;
using UnityEngine;
using VeryBalancedRoundsMod;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace VeryBalancedRoundsMod.Tests
{
    /// <summary>
    /// Loads the plugin once for the run, as BepInEx does, before RarityLib has its rarities, so Start
    /// has to wait for them.
    /// </summary>
    public sealed class ModFixture
    {
        public readonly VeryBalancedPlugin Plugin;
        public readonly int BuiltBeforeRarities;

        public ModFixture()
        {
            GameHost.Setup(registerRarities: false);
            Plugin = new GameObject("BepInEx_Manager").AddComponent<VeryBalancedPlugin>();
            Frames.Run(0.1f);
            BuiltBeforeRarities = TestGame.ModCards().Count;
            GameHost.RegisterRarities();
            Frames.RunUntil(() => TestGame.ModCards().Count >= 78, 5f);
        }
    }

    [CollectionDefinition("mod")]
    public class ModCollection : ICollectionFixture<ModFixture>
    {
    }

    /// <summary>
    /// Each test starts from an empty world with the plugin loaded.
    /// </summary>
    [Collection("mod")]
    public abstract class TestGame
    {
        protected TestGame()
        {
            GameHost.Reset();
        }

        internal static List<CardInfo> ModCards()
        {
            return CardManager.cards.Values.Select(c => c.cardInfo)
                .Where(c => c.modName == VeryBalancedPlugin.ModInitials).ToList();
        }

        internal static Player NewPlayer(float x, int team, params string[] cards)
        {
            Player player = GameHost.CreatePlayer(new Vector2(x, 0f), team);
            Give(player, cards);
            return player;
        }

        /// <summary>Adds the cards through ModdingUtils, as a pick does.</summary>
        internal static void Give(Player player, params string[] titles)
        {
            if (titles.Length == 0)
                return;
            CardInfo[] cards = titles.Select(CardTools.FindCard).ToArray();
            Assert.DoesNotContain(null, cards);
            ModdingUtils.Utils.Cards.instance.AddCardsToPlayer(player, cards, false,
                titles.Select(t => "").ToArray(), new float[cards.Length], new float[cards.Length], true);
            Frames.Step();
        }

        /// <summary>Aims at the target and fires one shot with the game's own Gun.Attack.</summary>
        internal static bool Fire(Player shooter, Vector3 at)
        {
            shooter.data.aimDirection = (at - shooter.transform.position).normalized;
            return shooter.data.weaponHandler.gun.Attack(1f);
        }

        /// <summary>The health the victim lost to one real shot, after the round has had time to land.</summary>
        internal static float HitDamage(Player shooter, Player victim, float seconds = 1f)
        {
            float before = victim.data.health;
            Assert.True(Fire(shooter, victim.transform.position));
            Frames.Run(seconds);
            return before - victim.data.health;
        }

        internal static Vector2 Velocity(Player player) => PlayerPhysics.CurrentVelocity(player);
    }
}
