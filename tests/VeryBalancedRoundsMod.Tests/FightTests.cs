/*
 * Runs whole points through the frame loop and checks effects that depend on time, position or
 * contact. Each test places players along x, calls StartPoint, advances time with Frames.Run, Step
 * or RunUntil, and reads health, position, velocity or death from player data. Many tests pair a
 * card holder with a plain player, so the card's change can be told apart from the game's own
 * behaviour.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace VeryBalancedRoundsMod.Tests
{
    // Jobs 8, 11, 12 and 13: effects that run while a point is played.
    public class FightTests : TestGame
    {
        [Fact]
        public void BlackHolePullsAndDiscordModPushes()
        {
            NewPlayer(0f, 0, "Black Hole");
            Player pulled = NewPlayer(6f, 1);
            NewPlayer(30f, 0, "Discord Mod");
            Player pushed = NewPlayer(26f, 1);
            Player far = NewPlayer(-12f, 1);
            GameHost.StartPoint();
            Frames.Run(1f);
            Assert.True(pulled.transform.position.x < 5f);
            Assert.True(pushed.transform.position.x < 25f);
            // The far player is 12 units from the Black Hole and 42 from the Discord Mod, beyond
            // both reaches, so x stays exactly −12.
            Assert.Equal(-12f, far.transform.position.x);
        }

        [Fact]
        public void BananaHealsAfterFiveSecondsStill()
        {
            Player banana = NewPlayer(0f, 0, "Banana");
            NewPlayer(10f, 1);
            GameHost.StartPoint();
            banana.data.health = 50f;
            Frames.Run(4.9f);
            // At 4.9 seconds no heal has come yet; by 6 seconds about 10 health has been restored.
            Assert.Equal(50f, banana.data.health);
            Frames.Run(1.1f);
            Assert.InRange(banana.data.health, 59f, 61f);
        }

        [Fact]
        public void CigarettesDrainAndTheToxicCloudHeals()
        {
            Player smoker = NewPlayer(0f, 0, "500 Cigarettes");
            Player cloud = NewPlayer(10f, 1, "Toxic Cloud");
            Player target = NewPlayer(2f, 1);
            GameHost.StartPoint();
            Frames.Run(1.1f);
            // 1.1 seconds of smoking costs 5 health, from 100 to 95.
            Assert.Equal(95f, smoker.data.health, 3);

            // The cloud from a round that hits the player beside the smoker heals the smoker by its damage.
            smoker.data.health = 50f;
            HitDamage(cloud, target, 0.3f);
            Assert.InRange(smoker.data.health, 67.4f, 70f);
            // The target takes the 55 hit plus 20 from the cloud, leaving 25, while the smoker
            // gains between 17.4 and 20.
            Assert.Equal(100f - 55f - 20f, target.data.health, 3);
        }

        [Fact]
        public void ContactCardsHitOncePerContact()
        {
            NewPlayer(0f, 0, "MTG Player");
            Player touched = NewPlayer(0.5f, 1);
            GameHost.StartPoint();
            Frames.Run(1f);
            // A second of standing in contact deals one 27.5 hit, half of 55, not one hit per
            // frame.
            Assert.Equal(100f - 27.5f, touched.data.health, 3);
            // Leaving and touching again is a new contact.
            touched.data.playerVel.position = new Vector2(3f, 0f);
            // One step apart ends the contact, so the return counts as a new one.
            Frames.Step();
            touched.data.playerVel.position = new Vector2(0.5f, 0f);
            Frames.Run(0.5f);
            Assert.Equal(100f - 55f, touched.data.health, 3);

            Player dozer = NewPlayer(20f, 0, "Killdozer");
            Player rammed = NewPlayer(24f, 1);
            GameHost.StartPoint();
            dozer.data.input.direction = Vector3.right;
            int hits = 0;
            float last = rammed.data.health;
            // Counts the frames in which the rammed player's health fell while the Killdozer
            // drives right from x = 20 past x = 26, for at most 5 seconds.
            Frames.RunUntil(() =>
            {
                hits += rammed.data.health < last ? 1 : 0;
                last = rammed.data.health;
                return dozer.transform.position.x > 26f;
            }, 5f);
            // Driving through the player at 24 gives one hit, not one per frame of overlap.
            Assert.Equal(1, hits);
            Assert.True(rammed.data.health < 100f);
        }

        [Fact]
        public void JalranosHolderDiesAtSevenSeconds()
        {
            Player jalrano = NewPlayer(0f, 0, "Jalrano's Side Project");
            NewPlayer(10f, 1);
            GameHost.StartPoint();
            Frames.Run(6.9f);
            Assert.False(jalrano.data.dead);
            Frames.Run(0.2f);
            Assert.True(jalrano.data.dead);
        }

        [Fact]
        public void IconOfSinGrowsInAFightAndShrinksBack()
        {
            Player icon = NewPlayer(0f, 0, "Icon of Sin");
            Player plain = NewPlayer(10f, 1);
            GameHost.StartPoint();
            Frames.Run(10f);
            // Each second multiplies max health by 1.05 and the fire times by 0.95. After 10
            // seconds that gives about 162.9 health and 0.95^10 ≈ 0.5987, so reload is 2 × 0.5987
            // ≈ 1.197 and cooldown is 0.3 × 0.5987.
            Assert.Equal(100f * Mathf.Pow(1.05f, 10f), icon.data.maxHealth, 0);
            Assert.Equal(1.197f, icon.data.weaponHandler.gun.GetComponent<GunAmmo>().ReloadTime(), 2);
            Assert.Equal(0.3f * 0.5987f, icon.data.weaponHandler.gun.usedCooldown, 3);
            GameHost.EndPoint();
            Frames.Step();
            // After the point ends, one step brings max health back to 100.
            Assert.Equal(100f, icon.data.maxHealth, 3);
        }

        [Fact]
        public void LastBreathFillsHealthThenKillsOncePerPoint()
        {
            Player breath = NewPlayer(0f, 0, "The Last Breath");
            Player enemy = NewPlayer(4f, 1);
            enemy.data.maxHealth = 1000f;
            GameHost.StartPoint();
            breath.data.health = 20f;
            Frames.Step();
            // Dropping to 20 fills health to 100 within one step.
            Assert.Equal(100f, breath.data.health);
            // No damage, and twice the fire rate and reload speed while the window runs.
            Assert.Equal(0f, HitDamage(enemy, breath, 0.3f));
            Assert.Equal(0.15f, breath.data.weaponHandler.gun.usedCooldown, 4);
            Assert.Equal(1f, breath.data.weaponHandler.gun.GetComponent<GunAmmo>().ReloadTime(), 4);
            // The holder's own hit is doubled: 110.
            Assert.Equal(55f * 2f, HitDamage(breath, enemy, 0.3f), 2);
            Frames.Run(4.5f);
            Assert.True(breath.data.dead);

            GameHost.StartPoint();
            breath.data.health = 10f;
            Frames.Step();
            // A new point arms the effect again: 10 health goes back to 100.
            Assert.Equal(100f, breath.data.health);
        }

        [Fact]
        public void PatienceLocksTheGunForThreeSeconds()
        {
            Player patient = NewPlayer(0f, 0, "Patience");
            NewPlayer(20f, 1);
            GameHost.StartPoint();
            Frames.Run(2.9f);
            Assert.False(Fire(patient, Vector3.up));
            Frames.Run(0.2f);
            // Firing is refused at 2.9 seconds and allowed by 3.1.
            Assert.True(Fire(patient, Vector3.up));
        }

        [Fact]
        public void DeathNoteKillsTheNamedPlayerAfterTenSeconds()
        {
            Player writer = NewPlayer(0f, 0, "Death Note");
            Player named = NewPlayer(10f, 1);
            Player other = NewPlayer(-10f, 1);
            GameHost.StartPoint();
            // The first message names nobody, and the second comes from a player without the card,
            // so neither marks anyone.
            GameHost.Chat(writer, "nobody at all");
            GameHost.Chat(other, writer.data.view.Owner.NickName);
            // The name is written in capitals with spaces around it, so the match ignores case and
            // outer whitespace.
            GameHost.Chat(writer, "  " + named.data.view.Owner.NickName.ToUpper() + " ");
            Frames.Run(9.9f);
            Assert.False(named.data.dead);
            Frames.Run(0.2f);
            // The death comes between 9.9 and 10.1 seconds after the name was written.
            Assert.True(named.data.dead);
            Assert.False(writer.data.dead);
            Assert.False(other.data.dead);
        }

        /// <summary>
        /// Holds right for the given time and returns the x distance covered; the input is cleared
        /// afterwards so the next walker is not affected.
        /// </summary>
        private static float Walked(Player walker, float seconds)
        {
            float start = walker.transform.position.x;
            walker.data.input.direction = Vector3.right;
            Frames.Run(seconds);
            walker.data.input.direction = Vector3.zero;
            return walker.transform.position.x - start;
        }

        [Fact]
        public void IconOfSinAndParticleAcceleratorSpeedUpATreeRoots()
        {
            Player plain = NewPlayer(-30f, 0);
            Player icon = NewPlayer(-20f, 0, "Icon of Sin");
            Player accelerator = NewPlayer(-10f, 0, "Particle Accelerator");
            Player tree = NewPlayer(0f, 0, "Tree");
            Player target = NewPlayer(20f, 1);
            target.data.maxHealth = 1000f;
            GameHost.StartPoint();
            HitDamage(accelerator, target, 0.5f);
            float baseline = Walked(plain, 1f);
            // Walks run one after another, so the Icon of Sin walks after about 1.5 seconds of
            // play and must cover 5% more than the plain player.
            Assert.True(Walked(icon, 1f) > baseline * 1.05f);
            Assert.True(Walked(accelerator, 1f) > baseline * 1.3f);
            // The tree moves under 0.01 units in a second, and its jump gives no upward speed
            // while it stays grounded.
            Assert.True(Walked(tree, 1f) < 0.01f);
            tree.data.jump.Jump();
            Assert.Equal(0f, Velocity(tree).y);
            Assert.True(tree.data.isGrounded);
        }

        [Fact]
        public void GoBlueCountsAsAliveForItsGraceAndWins()
        {
            Player blue = NewPlayer(38f, 0, "Go Blue");
            Player enemy = NewPlayer(41f, 1, "Glasser Cannon", "Glasser Cannon");
            enemy.data.maxHealth = 100f;
            GameHost.StartPoint();
            // The enemy stands out of bounds and dies within the grace after the hit.
            HitDamage(enemy, blue, 0.1f);
            Assert.True(blue.data.dead);
            Assert.False(enemy.data.dead);
            // Right after the hit, the dead Go Blue holder still counts, so two teams are alive.
            Assert.Equal(2, PlayerManager.instance.TeamsAlive());
            Assert.True(Frames.RunUntil(() => PlayerManager.instance.TeamsAlive() < 2, 2f));
            // Once the enemy dies out of bounds within 2 seconds, team 0 and the Go Blue player
            // are the last alive.
            Assert.Equal(0, PlayerManager.instance.GetLastTeamAlive());
            Assert.Same(blue, PlayerManager.instance.GetLastPlayerAlive());
        }

        [Fact]
        public void LoudCannotBeSilenced()
        {
            Player loud = NewPlayer(0f, 0, "Loud");
            Player plain = NewPlayer(4f, 1);
            foreach (Player player in new[] { loud, plain })
                player.GetComponent<SilenceHandler>().RPCA_AddSilence(2f);
            // Both get the same 2 second silence, and only the plain player ends up silenced.
            Assert.False(loud.data.isSilenced);
            Assert.True(plain.data.isSilenced);
        }
    }
}
