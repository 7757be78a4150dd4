using UnityEngine;

namespace VeryBalancedRoundsMod
{
    /// <summary>
    /// Icon of Sin: while the holder fights, their max health grows 5% a
    /// second up to a thousandfold, and a shrink factor falls 5% a second down
    /// to a floor. Max health returns to its base when the fight ends.
    /// </summary>
    internal class IconOfSinRamp : FightScoped
    {
        internal const float GrowthPerSecond = 0.05f;
        /// <summary>Largest factor the growth can reach.</summary>
        private const float MaxGrowth = 1000f;
        /// <summary>Smallest the shrink factor gets.</summary>
        private const float MinShrink = 0.001f;

        /// <summary>
        /// This is the factor currently included in maxHealth, so each change is applied as a ratio
        /// over it.
        /// </summary>
        private float appliedGrowth = 1f;

        /// <summary>The current fight's health factor — one unless its holder
        /// fights with Icon of Sin.</summary>
        internal float Growth
        {
            get
            {
                if (!Fighting || !CardTools.HasCard(Owner, "Icon of Sin")) { return 1f; }
                // For example, 1.05^10 ≈ 1.63 after ten seconds; the thousandfold cap is reached
                // after about 141.6 seconds.
                return Mathf.Min(MaxGrowth, Mathf.Pow(1f + GrowthPerSecond, Elapsed));
            }
        }

        /// <summary>The current fight's shrink factor — one unless its holder
        /// fights with Icon of Sin.</summary>
        internal float Shrink
        {
            get
            {
                if (!Fighting || !CardTools.HasCard(Owner, "Icon of Sin")) { return 1f; }
                // 0.95^10 ≈ 0.60; the 0.001 floor is reached after about 134.7 seconds.
                return Mathf.Max(MinShrink, Mathf.Pow(1f - GrowthPerSecond, Elapsed));
            }
        }

        protected override void OnFightTick()
        {
            Retarget(Growth);
        }

        protected override void OnFightEnd()
        {
            // Dividing out the applied factor brings max health back to its base.
            Retarget(1f);
        }

        protected override void ForgetApplied()
        {
            // After a stats reset the growth counts as not applied, so the next retarget starts
            // from max health as it stands.
            appliedGrowth = 1f;
        }

        /// <summary>Scales max health from the applied factor to the new one;
        /// a rise is added to current health, a drop clamps it.</summary>
        private void Retarget(float growth)
        {
            if (data == null) { return; }
            // Non-positive factors are replaced by one, so the ratio never divides by zero or
            // flips sign.
            if (appliedGrowth <= 0f) { appliedGrowth = 1f; }
            if (growth <= 0f) { growth = 1f; }

            // For example, max health 150 at a factor of 1.5 becomes 157.5 at 1.575, and health
            // also gains the 7.5.
            float ratio = growth / appliedGrowth;
            appliedGrowth = growth;
            if (ratio == 1f) { return; }

            float newMax = data.maxHealth * ratio;
            float gained = newMax - data.maxHealth;
            data.maxHealth = newMax;
            if (gained > 0f)
            {
                data.health += gained;
                return;
            }
            if (data.health > data.maxHealth) { data.health = data.maxHealth; }
        }

        internal static IconOfSinRamp Ensure(Player player) => EnsureOn<IconOfSinRamp>(player);

        internal static IconOfSinRamp On(Player player) => player == null
            ? null
            : player.GetComponent<IconOfSinRamp>();
    }
}
