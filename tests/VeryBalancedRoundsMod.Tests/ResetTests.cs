/*
 * Checks which state is cleared per point and per stat reset: a once-per-point save, a timed kill
 * and its grace period that must recur after every PointStart, and a chat-triggered kill that a
 * stat reset cancels. Tests drive the game through GameHost and advance time with Frames.
 */
using UnityEngine;
using Xunit;

namespace VeryBalancedRoundsMod.Tests
{
    // Job 15: what PointStart and a stat reset clear.
    public class ResetTests : TestGame
    {
        [Fact]
        public void QuarovansGuardSavesOncePerPoint()
        {
            Player guarded = NewPlayer(0f, 0, "Quarovan's Wire Management");
            Player enemy = NewPlayer(4f, 1, "Glasser Cannon", "Glasser Cannon");
            enemy.data.maxHealth = 100f;
            GameHost.StartPoint();
            // Two Glasser Cannons make this hit deadly, yet the guard must leave exactly 1 health.
            HitDamage(enemy, guarded, 0.3f);
            Assert.Equal(1f, guarded.data.health, 3);
            // A new point restores the save, so the first hit is stopped at 1 again, and only the
            // second hit in the same point kills.
            GameHost.StartPoint();
            HitDamage(enemy, guarded, 0.3f);
            Assert.Equal(1f, guarded.data.health, 3);
            HitDamage(enemy, guarded, 0.3f);
            Assert.True(guarded.data.dead);
        }

        [Fact]
        public void PointStartResetsFightStateAndGoBluesGrace()
        {
            Player blue = NewPlayer(0f, 0, "Go Blue", "Jalrano's Side Project");
            NewPlayer(20f, 1);
            // Two passes show that both the kill and the grace restart at each PointStart instead
            // of happening only in the first point.
            for (int point = 0; point < 2; point++)
            {
                GameHost.StartPoint();
                Frames.Run(7.1f);
                // Jalrano's kill and Go Blue's grace both come again in the next point.
                Assert.True(blue.data.dead);
                // Blue is dead at 7.1 seconds, yet its team still counts as alive; 2.5 seconds
                // later it no longer does.
                Assert.Equal(2, PlayerManager.instance.TeamsAlive());
                Frames.Run(2.5f);
                Assert.Equal(1, PlayerManager.instance.TeamsAlive());
            }
        }

        [Fact]
        public void ResetStatsClearsStateTiedToStats()
        {
            Player writer = NewPlayer(0f, 0, "Death Note");
            Player named = NewPlayer(10f, 1);
            GameHost.StartPoint();
            // Sending the victim's nickname in chat names them; the stat reset five seconds in
            // must cancel the pending death, so they are still alive 11 seconds after naming.
            GameHost.Chat(writer, named.data.view.Owner.NickName);
            Frames.Run(5f);
            named.data.stats.ResetStats();
            Frames.Run(6f);
            Assert.False(named.data.dead);
        }
    }
}
