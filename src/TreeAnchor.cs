using UnityEngine;
using VeryBalancedRoundsMod.Cards;

namespace VeryBalancedRoundsMod
{
    /// <summary>
    /// The Tree's anchor: once a rooted holder is on the ground, that spot is
    /// remembered and the holder is pinned to it every physics step for the
    /// rest of the fight while they stay rooted.
    /// </summary>
    internal class TreeAnchor : FightScoped
    {
        private Vector2 anchor;
        private bool anchored;

        protected override void OnFightTick()
        {
            // The spot is taken once, only on the owner's client, and kept until the fight ends or
            // the point resets.
            if (anchored || !CardTools.IsMine(Owner)) { return; }
            if (!TreeCard.IsRooted(Owner)) { return; }
            // Anchoring waits until the holder is grounded, so a holder rooted in midair isn't
            // pinned there.
            if (!data.isGrounded) { return; }
            anchor = data.playerVel.position;
            anchored = true;
        }

        private void FixedUpdate()
        {
            if (!anchored || !Fighting || !CardTools.IsMine(Owner)) { return; }
            if (!TreeCard.IsRooted(Owner)) { return; }
            // Pinning runs every physics step, and losing the root pauses it without forgetting
            // the spot.
            PlayerPhysics.Teleport(Owner, anchor);
        }

        protected override void OnFightEnd()
        {
            anchored = false;
        }

        protected override void ClearAccumulated()
        {
            anchored = false;
        }

        internal static TreeAnchor Ensure(Player player) => EnsureOn<TreeAnchor>(player);
    }
}
