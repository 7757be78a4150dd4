/*
 * Measures the damage of one real shot against fixed values built from the 55 base damage. Dealt
 * resets the host for each case, places the attacker at a chosen height and the victim at a chosen
 * distance, and raises the victim to 1000 health. It returns what HitDamage reports over half a
 * second. Tests that depend on how long a point has run, or on when it started, build their own
 * players and call StartPoint.
 */
using UnityEngine;
using Xunit;

namespace VeryBalancedRoundsMod.Tests
{
    // Jobs 5 and 6: damage dealt and taken through a real shot and hit.
    public class DamageTests : TestGame
    {
        /// <summary>
        /// Damage of one plain hit; every expected value is scaled from it.
        /// </summary>
        private const float Base = 55f;

        /// <summary>One hit from a fresh attacker with the cards on a fresh victim with 1000 health.</summary>
        private static float Dealt(string[] attackerCards, float distance = 4f, float height = 0f, string[] victimCards = null)
        {
            GameHost.Reset();
            Player attacker = GameHost.CreatePlayer(new Vector2(0f, height), 0);
            Give(attacker, attackerCards);
            Player victim = NewPlayer(distance, 1, victimCards ?? new string[0]);
            // At 1000 health no plain hit kills, so the loss is the whole hit; cards that take
            // everything show as exactly 1000.
            victim.data.maxHealth = victim.data.health = 1000f;
            return HitDamage(attacker, victim, 0.5f);
        }

        [Fact]
        public void AttackerCardsScaleAHit()
        {
            Assert.Equal(Base, Dealt(new string[0]), 2);
            // Two Card Counters give 55 × 1.6 = 88.
            Assert.Equal(Base * 1.6f, Dealt(new[] { "Card Counter", "Card Counter" }), 2);
            // Lowe's Worker gives 2.5 times from 2 units up at 1 unit away, and stays at 55 on
            // level ground 4 units out.
            Assert.Equal(Base * 2.5f, Dealt(new[] { "Lowe's Worker" }, 1f, 2f), 2);
            Assert.Equal(Base, Dealt(new[] { "Lowe's Worker" }), 2);
            Assert.Equal(Base + 25f, Dealt(new[] { "Ronald McDonald" }), 2);
            float railgun = Dealt(new[] { "Railgun" });
            // Railgun's bonus is only bounded: 80 to 85.
            Assert.InRange(railgun, Base + 25f, Base + 30f);
            // Melsalia: twice at point blank, falling to 1 at 8 units.
            Assert.Equal(Base * 1.75f, Dealt(new[] { "Melsalia Hack Special" }, 2f), 1);
            Assert.Equal(Base, Dealt(new[] { "Melsalia Hack Special" }, 9f), 2);
            // ASU Frat Leader: +10% for each card more than the victim.
            Assert.Equal(Base * 1.3f, Dealt(new[] { "ASU Frat Leader", "Homing", "Homing" }), 2);
            // Three cards against none gives 1.3; one card against one gives no bonus.
            Assert.Equal(Base, Dealt(new[] { "ASU Frat Leader" }, victimCards: new[] { "Homing" }), 2);
        }

        [Fact]
        public void GjScalesWithGravity()
        {
            Assert.Equal(Base, Dealt(new[] { "GJ" }), 2);
            // Double player gravity with bullet gravity 1 averages to 1.5.
            Assert.Equal(Base * 1.5f, Dealt(new[] { "GJ", "Down" }), 2);
        }

        [Fact]
        public void InevitableGrowsWithTimeInPlay()
        {
            Player attacker = NewPlayer(0f, 0, "Inevitable");
            Player victim = NewPlayer(4f, 1);
            victim.data.maxHealth = 1000f;
            GameHost.StartPoint();
            Frames.Run(10f);
            float damage = HitDamage(attacker, victim, 0.2f);
            // 1.05 to the 10th is about 1.63, so the hit lands between about 89.6 and 91.8; the
            // extra half power leaves room for the time before the hit counts.
            Assert.InRange(damage, Base * Mathf.Pow(1.05f, 10f), Base * Mathf.Pow(1.05f, 10.5f));
        }

        [Fact]
        public void ManyRandomCritsForceACrit()
        {
            string[] crits = new string[50];
            for (int i = 0; i < crits.Length; i++)
                crits[i] = "Random Crits";
            // Fifty copies must make the crit certain, and this crit takes the victim's full 1000
            // health.
            Assert.Equal(1000f, Dealt(crits), 2);
        }

        [Fact]
        public void MahoragaAdaptsToEachHitUntilThePointStarts()
        {
            Player attacker = NewPlayer(0f, 0);
            Player victim = NewPlayer(4f, 1, "Eight Handled Sword Divine General Mahoraga");
            victim.data.maxHealth = 1000f;
            GameHost.StartPoint();
            Assert.Equal(Base, HitDamage(attacker, victim, 0.4f), 2);
            Assert.Equal(Base * 0.9f, HitDamage(attacker, victim, 0.4f), 2);
            // The third hit is cut again even 2.5 seconds later: 55 × 0.9 × 0.9 = 44.55.
            Assert.Equal(Base * 0.81f, HitDamage(attacker, victim, 2.5f), 2);
            GameHost.StartPoint();
            // A new point clears the adaptation back to the full 55.
            Assert.Equal(Base, HitDamage(attacker, victim, 0.4f), 2);
        }

        [Fact]
        public void ArtifactsCutDamageTaken()
        {
            Assert.Equal(Base * 0.8f, Dealt(new string[0], victimCards: new[] { "Rare Artifact" }), 2);
            Assert.Equal(Base * 0.6f, Dealt(new string[0], victimCards: new[] { "Legendary Artifact" }), 2);
            // The two cuts multiply: 0.8 × 0.6 = 0.48, so 26.4.
            Assert.Equal(Base * 0.48f, Dealt(new string[0], victimCards: new[] { "Rare Artifact", "Legendary Artifact" }), 2);
        }

        [Fact]
        public void BorderHopCutsOutOfBoundsDamage()
        {
            Player hopper = GameHost.CreatePlayer(new Vector2(45f, 0f), 0);
            Give(hopper, "Border Hop");
            Player plain = GameHost.CreatePlayer(new Vector2(-45f, 0f), 1);
            GameHost.StartPoint();
            Frames.Run(0.5f);
            // Both stand out of bounds at x = ±45 for half a second, and the hopper loses a fifth
            // of what the plain player loses.
            Assert.Equal((100f - plain.data.health) * 0.2f, 100f - hopper.data.health, 2);
            Assert.True(plain.data.health < 100f);
            // A hit from a player is not border damage.
            Assert.Equal(Base, Dealt(new string[0], victimCards: new[] { "Border Hop" }), 2);
        }

        [Fact]
        public void OncelerFellsATreeUnlessTheLoraxSpeaksForIt()
        {
            // Against a Tree the hit takes all 1000 health; The Lorax on the victim keeps it to
            // 55, and without a Tree Onceler adds nothing.
            Assert.Equal(1000f, Dealt(new[] { "Onceler" }, victimCards: new[] { "Tree" }), 2);
            Assert.Equal(Base, Dealt(new[] { "Onceler" }, victimCards: new[] { "Tree", "The Lorax" }), 2);
            Assert.Equal(Base, Dealt(new[] { "Onceler" }), 2);
        }

        [Fact]
        public void BirdKillersVictimDoesNotRespawn()
        {
            Player killer = NewPlayer(0f, 0, "Bird Killer", "Glasser Cannon", "Glasser Cannon");
            Player victim = NewPlayer(4f, 1, "Prestige");
            GameHost.StartPoint();
            HitDamage(killer, victim, 0.3f);
            // Two Glasser Cannons make the hit lethal, and Bird Killer keeps the Prestige respawn
            // from bringing the victim back.
            Assert.True(victim.data.dead);
            // The respawn comes back once the hit is over.
            Assert.Equal(1, victim.data.stats.remainingRespawns);

            Player plain = NewPlayer(0f, 0, "Glasser Cannon", "Glasser Cannon");
            Player respawner = NewPlayer(-4f, 1, "Prestige");
            GameHost.StartPoint();
            HitDamage(plain, respawner, 0.3f);
            // The same lethal hit without Bird Killer lets Prestige bring the respawner back.
            Assert.False(respawner.data.dead);
        }
    }
}
