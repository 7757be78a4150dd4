/*
 * Fires rounds from test players and inspects the ProjectileHit objects left in the scene, their
 * MoveTransform and trail components, and the gun's cooldown, to check how each card changes
 * rounds in flight and the timing of shots. Rounds are found by scanning the scene and picked out
 * by owner, so each test fires only one round per shooter before looking. Damage checks compare
 * the numbers HitDamage returns with those of plain players in the same setup.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace VeryBalancedRoundsMod.Tests
{
    // Jobs 9 and 10: the rounds in flight and the gun's timing.
    public class RoundTests : TestGame
    {
        /// <summary>
        /// Scans the whole scene, so rounds fired earlier in the same test are included.
        /// </summary>
        private static ProjectileHit[] Rounds() => Object.FindObjectsOfType<ProjectileHit>();

        /// <summary>
        /// Single throws when the shooter has no live round or more than one.
        /// </summary>
        private static ProjectileHit RoundOf(Player shooter) => Rounds().Single(r => r.ownPlayer == shooter);

        /// <summary>
        /// Aims one unit straight up, so the round heads away from everyone.
        /// </summary>
        private static void FireUp(Player shooter) => Fire(shooter, shooter.transform.position + Vector3.up);

        [Fact]
        public void InvisibleBulletsHideEveryRenderer()
        {
            Player hidden = NewPlayer(0f, 0, "Invisible Bullets");
            Player plain = NewPlayer(5f, 1);
            FireUp(hidden);
            FireUp(plain);
            Frames.Step();
            // Passing true includes inactive children, so every renderer on the round has to be
            // switched off itself.
            Assert.All(RoundOf(hidden).GetComponentsInChildren<Renderer>(true), r => Assert.False(r.enabled));
            Assert.All(RoundOf(plain).GetComponentsInChildren<Renderer>(true), r => Assert.True(r.enabled));
        }

        [Fact]
        public void ProjectileDysfunctionTurnsItsRounds()
        {
            // A fixed seed makes the random turn repeatable.
            Random.InitState(3);
            Player wobbly = NewPlayer(0f, 0, "Projectile Dysfunction");
            Player plain = NewPlayer(5f, 1);
            FireUp(wobbly);
            FireUp(plain);
            Frames.Run(0.2f);
            Vector3 turned = RoundOf(wobbly).GetComponent<MoveTransform>().velocity;
            Vector3 straight = RoundOf(plain).GetComponent<MoveTransform>().velocity;
            // A dot product below 0.9998 between the unit velocities means the two rounds point
            // more than about 1.1 degrees apart.
            Assert.True(Vector3.Dot(turned.normalized, straight.normalized) < 0.9998f);
        }

        [Fact]
        public void InfinityHoldsEnemyRoundsNearItsHolder()
        {
            Player holder = NewPlayer(0f, 0, "Infinity");
            Player shooter = NewPlayer(6f, 1);
            GameHost.StartPoint();
            Fire(shooter, holder.transform.position);
            Frames.Run(0.5f);
            MoveTransform round = RoundOf(shooter).GetComponent<MoveTransform>();
            // A multiplier of 0 holds the round in place, and full health shows it never reached
            // the holder.
            Assert.Equal(0f, round.multiplier);
            Assert.Equal(100f, holder.data.health);

            // Moving the holder 20 units away takes it out of reach; one step later the round runs
            // at full speed again and has lost its InfinitySlow component.
            holder.data.playerVel.position = new Vector2(-20f, 0f);
            Frames.Step();
            Assert.Equal(1f, round.multiplier);
            Assert.Null(round.GetComponent<InfinitySlow>());
        }

        [Fact]
        public void FlavorfulGarlicBendsRoundsAway()
        {
            Player garlic = NewPlayer(0f, 0, "The Flavorful Garlic");
            Player shooter = NewPlayer(10f, 1);
            Player plain = NewPlayer(30f, 0);
            Player other = NewPlayer(20f, 1);
            GameHost.StartPoint();
            Assert.Equal(0f, HitDamage(shooter, garlic, 0.5f));
            // The plain pair has the same teams without the garlic and takes a normal 55, so the
            // garlic holder's 0 comes from the card.
            Assert.Equal(55f, HitDamage(other, plain, 0.5f), 2);
        }

        [Fact]
        public void KirkSpecialsVictimExplodesASecondLater()
        {
            Player kirk = NewPlayer(0f, 0, "The Kirk Special");
            Player victim = NewPlayer(6f, 1);
            victim.data.maxHealth = 1000f;
            GameHost.StartPoint();
            Assert.Equal(55f, HitDamage(kirk, victim, 0.5f), 2);
            // Subtracting the second direct hit's 55 leaves the delayed explosion, which must be
            // 2.5 times a hit: 137.5. The 1000 maximum health keeps the victim alive through both.
            Assert.Equal(55f * 2.5f, HitDamage(kirk, victim, 0.7f) - 55f, 2);
        }

        [Fact]
        public void ShulkerLaunchesItsVictim()
        {
            Player shulker = NewPlayer(0f, 0, "Shulker");
            Player victim = NewPlayer(4f, 1);
            GameHost.StartPoint();
            HitDamage(shulker, victim, 0.1f);
            // An upward speed above 50 shows the victim was launched, not just hit.
            Assert.True(Velocity(victim).y > 50f);
        }

        [Fact]
        public void DaedalusStormbowFiresFromTheSkyAboveTheAimPoint()
        {
            Player archer = NewPlayer(0f, 0, "Daedalus Stormbow");
            Fire(archer, new Vector3(5f, 0f, 0f));
            MoveTransform round = RoundOf(archer).GetComponent<MoveTransform>();
            // For an aim point at x 5, the round must start at (10, 15) and fall almost straight
            // down, faster than 40 with under 0.001 sideways.
            Assert.Equal(new Vector3(10f, 15f, 0f), round.transform.position);
            Assert.True(round.velocity.y < -40f && Mathf.Abs(round.velocity.x) < 0.001f);
        }

        [Fact]
        public void AtomicBombFiresAMagazinePerShot()
        {
            Player bomber = NewPlayer(0f, 0, "Atomic Bomb", "AK");
            FireUp(bomber);
            // One pull of the trigger with the AK leaves 30 rounds, while the gun's projectile
            // count stays 1, so the extra rounds do not come from raising numberOfProjectiles.
            Assert.Equal(30, Rounds().Length);
            Assert.Equal(1, bomber.data.weaponHandler.gun.numberOfProjectiles);
        }

        [Fact]
        public void TrailsKeepAMinimumSize()
        {
            Player plain = NewPlayer(0f, 0);
            Player purple = NewPlayer(5f, 1, "Hollow Purple");
            FireUp(plain);
            FireUp(purple);
            Frames.Step();
            // A plain round's trail must read the 0.05 minimum, while Hollow Purple's larger trail
            // is kept at 1.2.
            Assert.Equal(0.05f, RoundOf(plain).GetComponent<RayCastTrail>().size);
            Assert.Equal(1.2f, RoundOf(purple).GetComponent<RayCastTrail>().size);
        }

        /// <summary>
        /// Counts the card's effect as landed if the victim was lifted above y 0.5 or lost more
        /// than 56 health from the amount passed in.
        /// </summary>
        private static bool Affected(Player victim, float healthBefore)
        {
            return victim.transform.position.y > 0.5f || healthBefore - victim.data.health > 56f;
        }

        [Fact]
        public void ClaudesChoiceActsOncePerCooldown()
        {
            Player claude = NewPlayer(0f, 0, "Claude's Choice");
            Player first = NewPlayer(6f, 1);
            Player second = NewPlayer(-6f, 1);
            // The high maximum health keeps both victims alive, so any damage over the threshold
            // can be seen.
            first.data.maxHealth = second.data.maxHealth = 1000f;
            GameHost.StartPoint();
            HitDamage(claude, first, 1.2f);
            Assert.True(Affected(first, 1000f));
            // This second hit falls within the cooldown, so the effect must not act.
            HitDamage(claude, second, 1.2f);
            Assert.False(Affected(second, 1000f));
            // A new point clears the cooldown.
            GameHost.StartPoint();
            HitDamage(claude, second, 1.2f);
            Assert.True(Affected(second, 1000f));
        }

        [Fact]
        public void RevUpAndCRamShortenTheShotDelay()
        {
            Player revUp = NewPlayer(0f, 0, "Rev Up");
            GameHost.StartPoint();
            Frames.Run(10f);
            // After 10 seconds the delay is 0.3 divided by 1.05 ten times, about 0.184.
            Assert.Equal(0.3f / Mathf.Pow(1.05f, 10f), revUp.data.weaponHandler.gun.usedCooldown, 3);

            // C-Ram squares the delay against 0.3: shorter below it, longer above it.
            Assert.Equal(0.3f, NewPlayer(2f, 0, "C-Ram").data.weaponHandler.gun.usedCooldown, 4);
            // Squaring over 0.3 turns 0.15 into 0.0225 / 0.3 = 0.075, and 0.6 into 0.36 / 0.3 =
            // 1.2, so these two checks fit delays of 0.15 and 0.6 before C-Ram.
            Assert.Equal(0.075f, NewPlayer(4f, 0, "C-Ram", "AK").data.weaponHandler.gun.usedCooldown, 4);
            Assert.Equal(1.2f, NewPlayer(6f, 0, "C-Ram", "Sword").data.weaponHandler.gun.usedCooldown, 4);
        }
    }
}
