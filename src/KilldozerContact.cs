using System.Collections.Generic;
using UnityEngine;

namespace VeryBalancedRoundsMod
{
    /// <summary>
    /// Killdozer: touching a hostile fighting player hits them, once per
    /// contact and until the contact ends — the MTG Player touch under its
    /// own formula. Damage scales with the holder's speed: bullet damage
    /// times speed over the reference speed, times a fixed scale, per stack,
    /// so a holder at a dead stop deals nothing.
    /// </summary>
    internal class KilldozerContact : FightScoped
    {
        /// <summary>The speed the holder's velocity is measured against.</summary>
        internal const float ReferenceSpeed = 18f;

        /// <summary>Numerator of the formula's fixed scale.</summary>
        private const float BaseHealth = 100f;

        private readonly HashSet<int> touching = new HashSet<int>();

        protected override void OnFightTick()
        {
            int stacks = CardTools.CountCards(Owner, "Killdozer");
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

                if (!bounds.Intersects(other.data.mainCol.bounds))
                {
                    touching.Remove(other.playerID);
                    continue;
                }
                // Contacts are tracked on every client; only the holder's own
                // client deals the hit.
                if (!touching.Add(other.playerID) || !CardTools.IsMine(Owner)) { continue; }

                // Speed is read only on the first frame of a contact.
                float speed = PlayerPhysics.CurrentVelocity(Owner).magnitude;
                // For example, 50 bullet damage at speed 9 with one stack gives 50 × 0.5 × (100 /
                // 55) ≈ 45.5.
                float amount = CardTools.BulletDamage(Owner)
                    * (speed / ReferenceSpeed) * (BaseHealth / CardTools.BaseBulletDamage)
                    * stacks;
                // A holder at a dead stop is skipped here, but the contact stays recorded, so
                // speeding up while still touching deals no hit.
                if (amount <= 0f) { continue; }

                Vector2 point = other.transform.position;
                Vector2 direction = point - (Vector2)Owner.transform.position;
                // Overlapping centres give a zero vector, and normalizing it would zero the
                // damage, so up is used instead.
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

        internal static KilldozerContact Ensure(Player player) => EnsureOn<KilldozerContact>(player);
    }
}
