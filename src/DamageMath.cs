/*
 * Computes the damage scale that an attacker's held cards apply to a hit, and combines it with
 * additive bonuses into final bullet damage. AttackerMultiplier multiplies in one factor per card
 * type the attacker holds, and some of those factors depend on the victim's position. BulletDamage
 * adds the railgun bonus before the multipliers and the health-based flat bonus after them.
 */
using UnityEngine;

namespace VeryBalancedRoundsMod
{
    internal static class DamageMath
    {
        /// <summary>
        /// Upper limit for the time-based ramp, and also the value used in place of a non-finite
        /// product.
        /// </summary>
        internal const float RampCap = 1000f;

        internal static float AttackerMultiplier(Player attacker, Player victim)
        {
            if (attacker == null || attacker.data == null)
                return 1f;

            float mult = 1f;

            int inevitable = CardTools.CountCards(attacker, "Inevitable");
            if (inevitable > 0)
            {
                var timer = attacker.GetComponent<PointTimer>();
                if (timer != null)
                    mult *= Mathf.Min(RampCap, Mathf.Pow(1f + Cards.InevitableCard.GrowthPerSecond, timer.Elapsed * inevitable));
            }

            if (CardTools.HasCard(attacker, "Icon of Sin"))
            {
                var ramp = IconOfSinRamp.On(attacker);
                if (ramp != null)
                    mult *= ramp.Growth;
            }

            int counter = CardTools.CountCards(attacker, "Card Counter");
            if (counter > 0)
            {
                var held = attacker.data.currentCards;
                int heldCount = held == null ? 0 : held.Count;
                // The held count includes the counter cards themselves: 10 cards held, 2 of them
                // counters, gives 1 + 0.15 × 10 × 2 = 4.
                mult *= 1f + 0.15f * heldCount * counter;
            }

            if (victim != null)
            {
                int worker = CardTools.CountCards(attacker, "Lowe's Worker");
                // Applies only when the victim is strictly lower than the attacker; one copy gives
                // ×2.5 and two give ×4.
                if (worker > 0 && victim.transform.position.y < attacker.transform.position.y)
                    mult *= 1f + 1.5f * worker;

                int hack = CardTools.CountCards(attacker, "Melsalia Hack Special");
                if (hack > 0)
                {
                    float distance = Vector2.Distance(attacker.transform.position, victim.transform.position);
                    // The distance factor is raised to the power of the number of copies.
                    mult *= Mathf.Pow(Cards.MelsaliaHackSpecialCard.MultiplierAt(distance), hack);
                }
            }

            if (LastBreath.IsActiveOn(attacker))
                mult *= LastBreath.BuffMultiplier;

            // A product that overflowed is reset to RampCap instead of passing on infinity or NaN.
            if (float.IsNaN(mult) || float.IsInfinity(mult))
                mult = RampCap;

            return mult;
        }

        /// <summary>
        /// The flat bonus is added after all the multipliers, so they do not scale it.
        /// </summary>
        internal static float BulletDamage(Player attacker, Player victim, float gameDamage, float impactSpeed)
        {
            return (gameDamage + RailgunBonus(attacker, impactSpeed))
                * AttackerMultiplier(attacker, victim)
                * Cards.AsuFratLeaderCard.DamageMultiplier(attacker, victim)
                * Cards.GJCard.DamageMultiplier(attacker)
                + BulletFlatBonus(attacker);
        }

        internal static float RailgunBonus(Player attacker, float impactSpeed)
        {
            int railguns = CardTools.CountCards(attacker, "Railgun");
            // Example: an impact speed of 100 with 2 railguns adds 100 × 0.5 × 2 = 100 before the
            // multipliers.
            return railguns > 0 ? impactSpeed * 0.5f * railguns : 0f;
        }

        internal static float BulletFlatBonus(Player attacker)
        {
            if (attacker == null || attacker.data == null)
                return 0f;

            int ronalds = CardTools.CountCards(attacker, "Ronald McDonald");
            // Based on the attacker's current health: 100 health and one copy add 25.
            return ronalds > 0 ? attacker.data.health * 0.25f * ronalds : 0f;
        }
    }
}
