using UnityEngine;

namespace VeryBalancedRoundsMod
{
    /// <summary>
    /// Jalrano's Side Project: a holder still fighting seven seconds after the
    /// fight began is killed.
    /// </summary>
    internal class JalranoTimer : FightScoped
    {
        /// <summary>Seconds from the start of the fight to the kill.</summary>
        internal const float Deadline = 7f;

        private bool fired;

        protected override void OnFightTick()
        {
            // Elapsed restarts at each fight start, so the seven seconds count from the fight, not
            // from the point.
            if (fired || Elapsed < Deadline) { return; }
            // Re-checked at the deadline: removing the card during the clock
            // cancels the kill.
            if (!CardTools.HasCard(Owner, "Jalrano's Side Project")) { return; }

            // Marked before the kill, so it fires only once per fight.
            fired = true;
            CardTools.Kill(Owner);
        }

        protected override void ClearAccumulated()
        {
            // Cleared with the point so that the next point's fight can kill again.
            fired = false;
        }

        protected override void OnFightEnd()
        {
            // A fresh fight starts a fresh clock.
            fired = false;
        }

        internal static JalranoTimer Ensure(Player player) => EnsureOn<JalranoTimer>(player);
    }
}
