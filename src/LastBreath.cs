using UnityEngine;

namespace VeryBalancedRoundsMod
{
    /// <summary>
    /// Last Breath: once per point, the holder's first visit to 20% of max
    /// health or below fills them to max and starts a five-second window;
    /// when it runs out, the holder dies. While the window runs, other code
    /// reads it through <see cref="IsActiveOn"/>.
    /// </summary>
    internal class LastBreath : FightScoped
    {
        internal const float TriggerFraction = 0.2f;
        internal const float Duration = 5f;
        internal const float BuffMultiplier = 2f;

        private float endTime;
        private bool usedThisPoint;

        internal bool Active { get; private set; }

        protected override void OnFightTick()
        {
            if (Active)
            {
                // Expiry is checked first, so the window still ends in death after the card is
                // lost.
                if (Time.time >= endTime) { Expire(); }
                return;
            }
            // Re-armed only by the point reset in ClearAccumulated, not when the fight ends.
            if (usedThisPoint) { return; }
            if (!CardTools.HasCard(Owner, "The Last Breath")) { return; }
            if (data == null || data.maxHealth <= 0f) { return; }
            // For example, 20 of 100 health is exactly 0.2 and triggers.
            if (data.health / data.maxHealth <= TriggerFraction) { Trigger(); }
        }

        private void Trigger()
        {
            // Marked used before healing, so the full health can't retrigger anything this point.
            usedThisPoint = true;
            Active = true;
            // Time.time is scaled game time, and the window is measured against it.
            endTime = Time.time + Duration;
            data.health = data.maxHealth;
        }

        private void Expire()
        {
            Active = false;
            CardTools.Kill(Owner);
        }

        protected override void OnFightEnd()
        {
            // A fight that ends mid-window drops the window without the kill.
            Active = false;
        }

        protected override void ForgetApplied()
        {
            Active = false;
        }

        protected override void ClearAccumulated()
        {
            usedThisPoint = false;
            endTime = 0f;
        }

        internal static LastBreath Ensure(Player player) => EnsureOn<LastBreath>(player);

        /// <summary>True while the holder's five-second window is running.</summary>
        internal static bool IsActiveOn(Player player)
        {
            if (player == null) { return false; }
            LastBreath lastBreathComponent = player.GetComponent<LastBreath>();
            return lastBreathComponent != null && lastBreathComponent.Active;
        }
    }
}
