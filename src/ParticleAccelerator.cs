using UnityEngine;

namespace VeryBalancedRoundsMod
{
    /// <summary>
    /// Particle Accelerator: each hit registered on the holder during a fight
    /// raises a speed multiplier by half, compounding, with stacked levels
    /// multiplying the exponent; capped at 1000x. The hit count resets with
    /// the point.
    /// </summary>
    internal class ParticleAccelerator : FightScoped
    {
        internal const float SpeedPerHit = 0.5f;

        private int hits;

        /// <summary>
        /// Current speed multiplier — one outside a fight, before any hit, or
        /// without the card.
        /// </summary>
        internal float SpeedMultiplier
        {
            get
            {
                // The hit count outlives the fight's end and is cleared only by the point and
                // stats resets.
                if (!Fighting || hits <= 0) { return 1f; }
                int stacks = CardTools.CountCards(Owner, "Particle Accelerator");
                if (stacks <= 0) { return 1f; }
                // For example, four hits at one level give 1.5^4 ≈ 5.06. The cap applies from 18
                // hits × levels, since 1.5^17 ≈ 985.
                return Mathf.Min(1000f, Mathf.Pow(1f + SpeedPerHit, hits * stacks));
            }
        }

        protected override void ClearAccumulated()
        {
            hits = 0;
        }

        internal void RegisterHit()
        {
            hits++;
        }

        internal static ParticleAccelerator Ensure(Player player) => EnsureOn<ParticleAccelerator>(player);
    }
}
