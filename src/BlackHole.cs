/*
 * Each physics step of the holder's fight, every listed player is checked: hostile, fighting, with
 * a movement component, and run by this client. Each one within range gets a force toward the
 * holder. The size comes from the pulled player's own movement force times the stacks, with no
 * falloff over distance.
 */
using System.Collections.Generic;
using UnityEngine;

namespace VeryBalancedRoundsMod
{
    /// <summary>
    /// Black Hole: hostile fighters within range are dragged toward the holder
    /// while the holder is in a fight. Every level adds another copy of the
    /// pull.
    /// </summary>
    internal class BlackHole : FightScoped
    {
        internal const float Radius = 10f;
        internal const float PullStrength = 1f;

        private void FixedUpdate()
        {
            if (!Fighting) { return; }
            int stacks = CardTools.CountCards(Owner, "Black Hole");
            if (stacks <= 0) { return; }

            Vector2 center = Owner.transform.position;
            List<Player> all = CardTools.AllPlayers();
            for (int i = 0; i < all.Count; i++)
            {
                Player other = all[i];
                if (!CardTools.IsHostile(Owner, other)) { continue; }
                if (!CardTools.IsFighting(other)) { continue; }
                if (!CardTools.IsMine(other)) { continue; }
                if (other.data.movement == null) { continue; }

                Vector2 toward = center - (Vector2)other.transform.position;
                float distance = toward.magnitude;
                // Players beyond Radius are skipped, and so are players almost on the holder's
                // centre, whose direction would divide by near zero.
                if (distance > Radius || distance < 0.01f) { continue; }

                float amount = other.data.movement.force * PullStrength * stacks;
                PlayerPhysics.AddForce(other, (toward / distance) * amount);
            }
        }

        internal static BlackHole Ensure(Player player) => EnsureOn<BlackHole>(player);
    }
}
