using UnityEngine;

namespace VeryBalancedRoundsMod
{
    /// <summary>
    /// Banana: after five seconds without moving, the holder heals a tenth of
    /// max health per second per stack. Moving restarts the wait, and the
    /// wait also resets with the point.
    /// </summary>
    internal class BananaRest : FightScoped
    {
        /// <summary>
        /// Each stack adds its own tenth, so two stacks heal a fifth of max health per second once
        /// the wait is over.
        /// </summary>
        internal const float StillSeconds = 5f;
        internal const float HealPerSecond = 0.1f;

        /// <summary>Movement below this between frames doesn't count as moving.</summary>
        private const float StillThreshold = 0.03f;

        private Vector2 lastPosition;
        private float stillFor;
        private bool tracking;

        protected override void OnFightStart()
        {
            lastPosition = Owner.transform.position;
            stillFor = 0f;
            tracking = true;
        }

        protected override void OnFightTick()
        {
            if (!tracking) { return; }

            int stacks = CardTools.CountCards(Owner, "Banana");
            if (stacks <= 0) { return; }

            Vector2 position = Owner.transform.position;
            // Compared with the last frame, not with where the stillness began, so a drift under
            // 0.03 units per frame still counts as standing still.
            bool moved = Vector2.Distance(position, lastPosition) > StillThreshold;
            lastPosition = position;
            if (moved)
            {
                stillFor = 0f;
                return;
            }

            stillFor += Time.deltaTime;
            if (stillFor < StillSeconds) { return; }

            if (data.healthHandler != null)
            {
                // Scaled by frame time: at 100 max health and one stack this restores 10 health
                // per second.
                data.healthHandler.Heal(
                    data.maxHealth * HealPerSecond * stacks * Time.deltaTime);
            }
        }

        protected override void OnFightEnd()
        {
            tracking = false;
        }

        protected override void ClearAccumulated()
        {
            stillFor = 0f;
        }

        internal static BananaRest Ensure(Player player) =>
            EnsureOn<BananaRest>(player);
    }
}
