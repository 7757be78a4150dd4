using UnityEngine;

namespace VeryBalancedRoundsMod
{
    /// <summary>
    /// Mahoraga's adaptation: every hit the holder takes cuts the damage
    /// multiplier by another 10% per level, compounding — 0.9 to the power of
    /// hits times levels. Lives on the victim and resets with the point.
    /// </summary>
    internal class MahoragaAdaptation : MonoBehaviour, IPointReset
    {
        internal const float ReductionPerHit = 0.10f;

        private int hitsTaken;

        /// <summary>The damage multiplier for a holder with the given level
        /// count; 1 before any hit.</summary>
        internal float GetMultiplier(int stacks)
        {
            if (stacks <= 0 || hitsTaken <= 0) { return 1f; }
            // For example, three hits at two levels give 0.9^6 ≈ 0.53.
            return Mathf.Pow(1f - ReductionPerHit, hitsTaken * stacks);
        }

        internal void RegisterHit()
        {
            hitsTaken++;
        }

        public void ResetForPoint()
        {
            hitsTaken = 0;
        }

        internal static float MultiplierFor(Player victim)
        {
            int stacks = CardTools.CountCards(victim, "Eight Handled Sword Divine General Mahoraga");
            // Without the card the multiplier is one, even if hits were counted.
            if (stacks <= 0) { return 1f; }
            MahoragaAdaptation component = victim.GetComponent<MahoragaAdaptation>();
            return component == null ? 1f : component.GetMultiplier(stacks);
        }

        internal static void RegisterHitOn(Player victim)
        {
            if (!CardTools.HasCard(victim, "Eight Handled Sword Divine General Mahoraga"))
            {
                return;
            }
            MahoragaAdaptation component = victim.GetComponent<MahoragaAdaptation>();
            // Hits are counted only where the component already exists; this method never adds it.
            if (component != null) { component.RegisterHit(); }
        }
    }
}
