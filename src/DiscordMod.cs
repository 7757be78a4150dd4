using System.Collections.Generic;
using UnityEngine;

namespace VeryBalancedRoundsMod
{
    /// <summary>
    /// Discord Mod: hostile fighters are pushed away from the holder while
    /// they're in a fight — the push eases off toward zero at the card's
    /// radius. Every level adds another copy of the push.
    /// </summary>
    internal class DiscordMod : FightScoped
    {
        internal const float Radius = 8f;
        internal const float PushStrength = 1.5f;

        private void FixedUpdate()
        {
            if (!Fighting) { return; }
            int stacks = CardTools.CountCards(Owner, "Discord Mod");
            if (stacks <= 0) { return; }

            Vector2 center = Owner.transform.position;
            List<Player> all = CardTools.AllPlayers();
            for (int i = 0; i < all.Count; i++)
            {
                Player other = all[i];
                if (!CardTools.IsHostile(Owner, other)) { continue; }
                if (!CardTools.IsFighting(other)) { continue; }
                // The force is applied only on the client that owns the pushed player.
                if (!CardTools.IsMine(other)) { continue; }
                if (other.data.movement == null) { continue; }

                Vector2 outward = (Vector2)other.transform.position - center;
                float distance = outward.magnitude;
                if (distance > Radius) { continue; }
                // A player on the centre has no direction, so they are pushed straight up.
                if (distance < 0.01f) { outward = Vector2.up; }

                // The falloff is linear: full push at the centre, half at 4 units and none at 8.
                float falloff = 1f - Mathf.Clamp01(distance / Radius);
                // Like Black Hole, the push scales with the victim's movement force and the stack
                // count.
                float amount = other.data.movement.force * PushStrength * falloff * stacks;
                PlayerPhysics.AddForce(other, outward.normalized * amount);
            }
        }

        internal static DiscordMod Ensure(Player player) => EnsureOn<DiscordMod>(player);
    }
}
