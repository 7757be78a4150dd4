using System.Collections.Generic;
using HarmonyLib;
using UnityEngine;
using VeryBalancedRoundsMod.Cards;

namespace VeryBalancedRoundsMod.Patches {
    // Infinity and The Flavorful Garlic act on every round in flight.
    [HarmonyPatch(typeof(MoveTransform), "Update")]
    static class MoveTransform_Update_Patch {
        /// <summary>
        /// Infinity's capture radius in world units, measured from the holder's position.
        /// </summary>
        internal const float Radius = 2.5f;

        // Holder lists are rebuilt once per frame rather than per bullet.
        static readonly List<Player> infinityHolders = new List<Player>();
        static readonly List<Player> garlicHolders = new List<Player>();
        /// <summary>
        /// -1 never equals a frame count, so the first call always builds the lists.
        /// </summary>
        static int holdersFrame = -1;

        static void RefreshHolders() {
            // Later rounds in the same frame reuse the lists built by the first round.
            if (holdersFrame == Time.frameCount) return;
            holdersFrame = Time.frameCount;
            infinityHolders.Clear();
            garlicHolders.Clear();
            var all = PlayerRegistry.Known;
            for (int i = 0; i < all.Count; i++) {
                Player holder = all[i];
                // Only fighting players count, so a holder who is not fighting neither slows nor
                // bends rounds.
                if (holder == null || !CardTools.IsFighting(holder)) continue;
                if (CardTools.HasCard(holder, "Infinity")) infinityHolders.Add(holder);
                if (CardTools.HasCard(holder, "The Flavorful Garlic")) garlicHolders.Add(holder);
            }
        }

        static void Postfix(MoveTransform __instance) {
            if (__instance == null) return;
            ProjectileHit hit = __instance.GetComponent<ProjectileHit>();
            // Only objects with a ProjectileHit are treated as rounds; other moving transforms are
            // left alone.
            if (hit == null) return;

            RefreshHolders();

            Vector2 pos = __instance.transform.position;
            // A holder's own rounds are never bent or slowed; a round without an owner gets -1.
            int owner = hit.ownPlayer != null ? hit.ownPlayer.playerID : -1;

            // Bending runs before the Infinity check, so a round captured this frame has still
            // been bent.
            if (garlicHolders.Count > 0) Swerve(__instance, pos, owner);

            // Infinity: a foreign bullet within 2.5 of a fighting holder is slowed.
            bool captured = false;
            for (int i = 0; i < infinityHolders.Count && !captured; i++) {
                Player holder = infinityHolders[i];
                if (holder == null || holder.playerID == owner) continue;
                if (Vector2.Distance(pos, holder.transform.position) < Radius) captured = true;
            }

            InfinitySlow slow = __instance.GetComponent<InfinitySlow>();
            // Leaving the radius releases an earlier slow. A round that was never captured gains
            // no component.
            if (!captured) {
                if (slow != null) slow.Release();
                return;
            }
            // Added on first capture and reused; Freeze runs every frame the round stays inside.
            if (slow == null) slow = __instance.gameObject.AddComponent<InfinitySlow>();
            slow.Freeze();
        }

        // The Flavorful Garlic: an approaching foreign round within 5.5 of a holder bends away from it, harder the closer it is.
        static void Swerve(MoveTransform move, Vector2 at, int owner) {
            // Frame time scaled by the transform's multiplier; at zero or below the round is not
            // bent.
            float dt = TimeHandler.deltaTime * move.multiplier;
            if (dt <= 0f) return;
            Vector3 velocity = move.velocity;
            float magnitude = ((Vector2)velocity).magnitude;
            // A nearly still round has no usable heading.
            if (magnitude < 0.01f) return;

            for (int i = 0; i < garlicHolders.Count; i++) {
                Player holder = garlicHolders[i];
                if (holder == null || holder.playerID == owner) continue;
                Vector2 toHolder = at - (Vector2)holder.transform.position;
                float distance = toHolder.magnitude;
                // A round sitting on the holder has no away direction. At 2.75 units, factor is
                // 0.5: 450 degrees per second, 7.5 degrees in a 1/60 s frame.
                if (distance >= FlavorfulGarlicCard.Radius || distance < 0.001f) continue;

                Vector2 forward = (Vector2)velocity / magnitude;
                // Already moving away from the holder - nothing to bend.
                if (Vector2.Dot(forward, toHolder) >= 0f) continue;
                // Bend toward the side of the path the round is on, else toward the perpendicular.
                Vector2 towards = toHolder - Vector2.Dot(toHolder, forward) * forward;
                // A head-on round has no side, so the left perpendicular is used.
                if (towards.sqrMagnitude < 0.000001f) towards = new Vector2(-forward.y, forward.x);
                // Sign of the 2D cross product: which side of the path the holder offset lies on.
                float side = forward.x * towards.y - forward.y * towards.x >= 0f ? 1f : -1f;
                float factor = 1f - distance / FlavorfulGarlicCard.Radius;
                float bend = side * FlavorfulGarlicCard.MaxTurnRate * factor * dt;
                // Rotating about the z axis keeps the speed. Each holder in range bends the
                // already-bent velocity in turn.
                velocity = Quaternion.AngleAxis(bend, Vector3.forward) * velocity;
            }
            move.velocity = velocity;
        }
    }
}
