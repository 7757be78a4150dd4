using HarmonyLib;
using UnityEngine;

namespace VeryBalancedRoundsMod.Patches
{
    // Block Hater: a blocked bullet still leaks part of its damage onto the
    // defender, 25% per stack.
    [HarmonyPatch(typeof(Block), "blocked")]
    internal static class Block_Blocked_Patch
    {
        internal const float LeakFraction = 0.25f;
        /// <summary>
        /// hasControl is private, so it is read through a field reference.
        /// </summary>
        private static readonly AccessTools.FieldRef<ProjectileHit, bool> hasControlRef = AccessTools.FieldRefAccess<ProjectileHit, bool>("hasControl");

        private static void Postfix(Block __instance, GameObject projectile)
        {
            if (projectile == null)
                return;

            ProjectileHit hit = projectile.GetComponent<ProjectileHit>();
            if (hit == null || !hasControlRef(hit))
                return; // only the shooter's own instance of the bullet sends the leak

            Player attacker = hit.ownPlayer;
            if (attacker == null)
                return;

            int stacks = CardTools.CountCards(attacker, "Ihateblockbuild");
            if (stacks <= 0)
                return;

            CharacterData defenderData = __instance.GetComponent<CharacterData>();
            if (defenderData == null || defenderData.view == null)
                return;

            Player defender = defenderData.player;
            if (!CardTools.IsHostile(attacker, defender))
                return;

            // No leak while Last Breath is active on the defender.
            if (LastBreath.IsActiveOn(defender))
                return;

            MoveTransform bullet = projectile.GetComponent<MoveTransform>();
            // Bullet speed is passed as the impact speed. Without a MoveTransform it is 0.
            float impactSpeed = bullet != null ? bullet.velocity.magnitude : 0f;
            // Example: 40 base damage, 2 stacks, multiplier 1 gives 40 * 0.25 * 2 = 20 leaked.
            float leakDamage = DamageMath.BulletDamage(attacker, defender, hit.damage, impactSpeed) * LeakFraction * stacks * MahoragaAdaptation.MultiplierFor(defender);
            // Zero, negative, NaN or infinite damage is never sent.
            if (leakDamage <= 0f || float.IsNaN(leakDamage) || float.IsInfinity(leakDamage))
                return;

            // Health is owner-authoritative: send the hit through the defender's
            // view, pushed away from the projectile.
            Vector2 defenderPosition = defender.transform.position;
            Vector2 direction = defenderPosition - (Vector2)projectile.transform.position;
            // A zero vector normalizes to zero and would lose the push, so it falls back to
            // straight up.
            if (direction == Vector2.zero)
                direction = Vector2.up;

            defenderData.view.RPC("RPCA_SendTakeDamage", Photon.Pun.RpcTarget.All,
                direction.normalized * leakDamage, defenderPosition, true, attacker.playerID);
        }
    }
}
