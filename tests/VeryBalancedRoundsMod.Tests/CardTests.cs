/*
 * Checks what holding or picking a card changes: stat lines on the player, gun and ammo, cards
 * granted by other cards, and the rarity of later offers. Players are made with their cards
 * already given. Rarity tests seed Unity's random generator so the draws repeat. RareShare puts
 * CardChoice into a picking state for one player, so each draw uses that player's odds, and
 * measures how often a rare tier comes up.
 */
using System.Collections.Generic;
using System.Linq;
using HarmonyLib;
using RarityLib.Utils;
using UnityEngine;
using Xunit;

namespace VeryBalancedRoundsMod.Tests
{
    // Jobs 2, 3, 4 and 14: what picking a card does to the player and to later draws.
    public class CardTests : TestGame
    {
        /// <summary>
        /// Shortcut to the GunAmmo beside the player's gun, which holds the magazine size and
        /// reload time.
        /// </summary>
        private static GunAmmo Ammo(Player player) => player.data.weaponHandler.gun.GetComponent<GunAmmo>();

        [Fact]
        public void StatCardsApplyTheirStatLines()
        {
            Player glass = NewPlayer(0f, 0, "Glasser Cannon");
            Assert.Equal(3f, glass.data.weaponHandler.gun.damage);
            Assert.Equal(25f, glass.data.maxHealth);

            Player fraud = NewPlayer(2f, 0, "Fraud");
            Assert.Equal(2f, fraud.data.block.Cooldown());
            Assert.Equal(0.7f, fraud.data.stats.sizeMultiplier, 4);

            Player gremlin = NewPlayer(4f, 0, "Gremlin", "Leg Day");
            // Gremlin and Leg Day multiply: 1.5 × 1.25 = 1.875 movement speed.
            Assert.Equal(1.5f * 1.25f, gremlin.data.stats.movementSpeed, 4);
            Assert.Equal(1.5f, gremlin.data.stats.jump, 4);

            Player hitscan = NewPlayer(6f, 0, "Hitscan");
            Assert.Equal(11f, hitscan.data.weaponHandler.gun.projectileSpeed);
            Assert.Equal(0.5f, hitscan.data.weaponHandler.gun.attackSpeed, 4);

            // Past the game's 90-round cap.
            Player drum = NewPlayer(8f, 0, "Giga Drum Mag");
            Assert.Equal(103, Ammo(drum).maxAmmo);
            Assert.Equal(40f, Ammo(drum).ReloadTime(), 3);

            Player plain = NewPlayer(10f, 0, "AK", "Super Shotgun", "Down", "Prestige");
            Assert.Equal(30, Ammo(plain).maxAmmo);
            Assert.Equal(5, plain.data.weaponHandler.gun.numberOfProjectiles);
            Assert.Equal(2000f, plain.GetComponent<Gravity>().gravityForce);
            Assert.Equal(1, plain.data.stats.remainingRespawns);

            Player island = NewPlayer(12f, 1, "The Island");
            GameHost.StartPoint();
            island.data.health = 50f;
            Frames.Run(1f);
            // The Island adds about 5 health over one second of play: 50 becomes 55, within 0.1.
            Assert.Equal(55f, island.data.health, 1);
        }

        /// <summary>
        /// Returns the fraction of draws whose rarity has a relative rarity of 0.1 or less, from 0
        /// to 1; with zero draws the float division gives NaN.
        /// </summary>
        private static float RareShare(Player picker, int draws)
        {
            // One pick shows a card once, so the draws are made one by one while the picker picks.
            CardChoice choice = CardChoice.instance;
            choice.IsPicking = true;
            choice.pickrID = picker.playerID;
            // pickerType is private, so reflection sets it to make the draws count as a player's
            // pick.
            AccessTools.Field(typeof(CardChoice), "pickerType").SetValue(choice, PickerType.Player);
            List<GameObject> offers = Enumerable.Range(0, draws).Select(_ => choice.GetRanomCard()).ToList();
            // Picking is switched off again so the choice does not stay in a pick afterwards.
            choice.IsPicking = false;
            return offers.Count(o => RarityUtils.GetRarityData(o.GetComponent<CardInfo>().rarity).relativeRarity <= 0.1f)
                / (float)offers.Count;
        }

        [Fact]
        public void GamblersLuckFavoursTheRareTiers()
        {
            Random.InitState(11);
            Player plain = NewPlayer(0f, 0);
            Player gambler = NewPlayer(2f, 1, "Gambler", "Gambler", "Gambler");
            float without = RareShare(plain, 3000);
            float with = RareShare(gambler, 3000);
            // Three Gamblers must raise the rare share by more than 40% over 3000 draws; for
            // example, 0.10 without needs above 0.14 with.
            Assert.True(with > without * 1.4f, $"{with} vs {without}");
        }

        [Fact]
        public void TouchTheWallsThreePicksDrawFromTheTopTier()
        {
            Random.InitState(5);
            Player picker = NewPlayer(0f, 0, "Touch the Wall");
            HighRarityPicks picks = picker.GetComponent<HighRarityPicks>();
            CardInfo.Rarity legendary = RarityUtils.GetRarity("Legendary");
            // Seven legendary cards leave four different offers for each of the three phases.
            for (int left = 2; left >= 0; left--)
            {
                Assert.All(GameHost.Pick(picker, 4), o => Assert.Equal(legendary, o.GetComponent<CardInfo>().rarity));
                Assert.Equal(left, picks.PicksRemaining);
            }
            // Once the three picks are spent, a pick of 20 offers must include a common card
            // again.
            Assert.Contains(GameHost.Pick(picker, 20), o => o.GetComponent<CardInfo>().rarity == CardInfo.Rarity.Common);
        }

        [Fact]
        public void ReassignmentGrantsNothingAgain()
        {
            Player player = NewPlayer(0f, 0, "Touch the Wall", "Drone Strike");
            GameHost.Pick(player, 1);
            CardInfo[] held = player.data.currentCards.ToArray();
            player.data.stats.ResetStats();
            // Re-adds every held card after the stat reset, as a reassignment, with empty codes
            // and zeroed display arrays.
            ModdingUtils.Utils.Cards.instance.AddCardsToPlayer(player, held, true,
                held.Select(c => "").ToArray(), new float[held.Length], new float[held.Length], true);
            Frames.Run(0.1f);
            // The single pick took the count from 3 to 2, and the re-add must not restore it;
            // Drone Strike must not grant a second Homing either.
            Assert.Equal(2, player.GetComponent<HighRarityPicks>().PicksRemaining);
            Assert.Equal(1, CardTools.CountCards(player, "Homing"));
        }

        [Fact]
        public void DroneStrikeGrantsItsCardsAndAnAirJump()
        {
            Player drone = NewPlayer(0f, 0, "Drone Strike");
            // One frame step lets the cards granted by Drone Strike arrive before they are
            // checked.
            Frames.Step();
            Assert.True(CardTools.HasCard(drone, "Homing"));
            Assert.True(CardTools.HasCard(drone, "Explosive Bullet"));
            Assert.NotEmpty(drone.data.weaponHandler.gun.objectsToSpawn);

            Player plain = NewPlayer(4f, 1);
            foreach (Player player in new[] { drone, plain })
            {
                // With zero jumps left, only an air jump granted by a card can lift the player.
                player.data.currentJumps = 0;
                player.data.jump.Jump();
            }
            Assert.True(Velocity(drone).y > 0f);
            Assert.Equal(0f, Velocity(plain).y);
        }

        [Fact]
        public void ImbalanceDoublesTheBestStatAndHalvesTheWorst()
        {
            // A fresh player: all stats tie, so health is doubled and bullet speed halved.
            Player fresh = NewPlayer(0f, 0, "Imbalance");
            Assert.Equal(200f, fresh.data.maxHealth);
            Assert.Equal(0.5f, fresh.data.weaponHandler.gun.projectileSpeed);

            // After Glasser Cannon, damage is the best stat and health the worst.
            Player glass = NewPlayer(2f, 0, "Glasser Cannon", "Imbalance");
            // Glasser Cannon's 3 damage doubles to 6 and its 25 health halves to 12.5, while
            // bullet speed stays at 1.
            Assert.Equal(6f, glass.data.weaponHandler.gun.damage);
            Assert.Equal(12.5f, glass.data.maxHealth);
            Assert.Equal(1f, glass.data.weaponHandler.gun.projectileSpeed);
        }
    }
}
