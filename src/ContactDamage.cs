/*
 * Each frame of the holder's fight, the holder's collider bounds are tested against each hostile,
 * fighting player's bounds. A set of player IDs remembers who is already touching, so a hit lands
 * only when a contact begins, and leaving the bounds removes the entry. The set is emptied when
 * the fight ends or the point resets, so the first touch in the next fight hits again.
 */
using System.Collections.Generic;
using UnityEngine;

namespace VeryBalancedRoundsMod
{
    /// <summary>
    /// MTG Player: touching a hostile fighting player hits them for half the
    /// holder's bullet damage per stack — once per contact, until the contact
    /// ends.
    /// </summary>
    internal class ContactDamage : FightScoped
    {
        internal const float DamageFraction = 0.5f;

        private readonly HashSet<int> touching = new HashSet<int>();

        protected override void OnFightTick()
        {
            int stacks = CardTools.CountCards(Owner, "MTG Player");
            if (stacks <= 0 || data.mainCol == null) { return; }

            var bounds = data.mainCol.bounds;
            List<Player> all = CardTools.AllPlayers();
            for (int i = 0; i < all.Count; i++)
            {
                Player other = all[i];
                if (!CardTools.IsHostile(Owner, other) || !CardTools.IsFighting(other)
                    || other.data.mainCol == null)
                {
                    continue;
                }

                // Bounds are axis-aligned boxes, so contact here means the boxes overlap, not the
                // exact collider shapes.
                if (!bounds.Intersects(other.data.mainCol.bounds))
                {
                    touching.Remove(other.playerID);
                    continue;
                }
                // Contacts are tracked on every client; only the holder's own
                // client deals the hit.
                if (!touching.Add(other.playerID) || !CardTools.IsMine(Owner)) { continue; }

                // With bullet damage 55 and two stacks, the hit is 55 × 0.5 × 2 = 55.
                float amount = CardTools.BulletDamage(Owner) * DamageFraction * stacks;
                if (amount <= 0f) { continue; }

                Vector2 point = other.transform.position;
                Vector2 direction = point - (Vector2)Owner.transform.position;
                // Overlapping centres give a zero vector that would normalize to zero, so straight
                // up is used to keep the damage vector's length.
                if (direction == Vector2.zero) { direction = Vector2.up; }
                other.data.healthHandler.CallTakeDamage(
                    direction.normalized * amount, point,
                    null, Owner, true);
            }
        }

        protected override void OnFightEnd()
        {
            touching.Clear();
        }

        protected override void ClearAccumulated()
        {
            touching.Clear();
        }

        internal static ContactDamage Ensure(Player player) => EnsureOn<ContactDamage>(player);
    }
}
