/*
 * Checks blocks through the game host's frame loop: a shot is fired, the victim blocks, frames
 * run, and the health lost or gained is compared with each card's numbers. DamageThroughBlock
 * serves the damage cases. The other tests block directly and read health, position or cooldown at
 * once.
 */
using UnityEngine;
using Xunit;

namespace VeryBalancedRoundsMod.Tests
{
    // Job 7: blocks.
    public class BlockTests : TestGame
    {
        /// <summary>The victim blocks, then takes one shot from the attacker.</summary>
        private static float DamageThroughBlock(string attackerCard)
        {
            Player attacker = NewPlayer(0f, 0, attackerCard);
            Player victim = NewPlayer(2f, 1);
            GameHost.StartPoint();
            Fire(attacker, victim.transform.position);
            victim.data.block.TryBlock();
            float before = victim.data.health;
            Frames.Run(0.2f);
            return before - victim.data.health;
        }

        [Fact]
        public void BlockHaterLeaksAQuarterAndJohnPorkGoesThrough()
        {
            Assert.Equal(0f, DamageThroughBlock("Homing"));
            // Each case needs a fresh host, since DamageThroughBlock creates two more players and
            // starts a new point.
            GameHost.Reset();
            // Ihateblockbuild lets a quarter of the 55 base damage through the block: 55 × 0.25 =
            // 13.75.
            Assert.Equal(55f * 0.25f, DamageThroughBlock("Ihateblockbuild"), 2);
            GameHost.Reset();
            Assert.Equal(55f, DamageThroughBlock("True John Pork"), 2);
        }

        [Fact]
        public void BlockLoverHealsOnEveryBlock()
        {
            Player lover = NewPlayer(0f, 0, "Iloveblockbuild");
            lover.data.health = 40f;
            lover.data.block.TryBlock();
            // From 40 health one block gives 65, so each block heals a flat 25.
            Assert.Equal(65f, lover.data.health);
        }

        [Fact]
        public void PortalGunTeleportsToTheAimPoint()
        {
            Player portal = NewPlayer(0f, 0, "Portal Gun");
            portal.data.aimDirection = Vector3.right;
            portal.data.block.TryBlock();
            // Aiming right from the origin lands at x = 10, so the jump reaches 10 units along the
            // aim.
            Assert.Equal(new Vector3(10f, 0f, 0f), portal.transform.position);
        }

        [Fact]
        public void JalranosSideProjectHasNoBlockCooldown()
        {
            Player jalrano = NewPlayer(0f, 0, "Jalrano's Side Project");
            Assert.Equal(0f, jalrano.data.block.Cooldown());
            Player plain = NewPlayer(2f, 1);
            // A player without the card keeps a 4 second cooldown, which shows the 0 comes from
            // the card.
            Assert.Equal(4f, plain.data.block.Cooldown());
        }

        [Fact]
        public void BlockBuildSpecialPlaysBlockEffectsOnAShot()
        {
            Player special = NewPlayer(0f, 0, "The Block Build Special", "Iloveblockbuild");
            special.data.health = 40f;
            Assert.True(Fire(special, new Vector3(10f, 0f, 0f)));
            // The shot heals the same 25 as a real block with Iloveblockbuild: 40 becomes 65.
            Assert.Equal(65f, special.data.health);
            // The effects don't raise a real block.
            Assert.False(special.data.block.IsBlocking());
        }
    }
}
