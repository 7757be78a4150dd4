/*
 * Moves players through the game's own velocity component, reaching its private velocity and mass
 * fields and its private AddForce method by reflection. Each helper first resolves the component
 * through Velocity, and does nothing or returns zero when the player has none.
 */
using HarmonyLib;
using UnityEngine;

namespace VeryBalancedRoundsMod
{
    internal static class PlayerPhysics
    {
        private const float JumpScale = 0.01f;

        private static readonly AccessTools.FieldRef<PlayerVelocity, Vector2> velocityRef =
            AccessTools.FieldRefAccess<PlayerVelocity, Vector2>("velocity");

        private static readonly AccessTools.FieldRef<PlayerVelocity, float> massRef =
            AccessTools.FieldRefAccess<PlayerVelocity, float>("mass");

        /// <summary>
        /// Bound once to the private AddForce overload that takes a vector and a ForceMode2D.
        /// </summary>
        private static readonly System.Action<PlayerVelocity, Vector2, ForceMode2D> addForce =
            AccessTools.MethodDelegate<System.Action<PlayerVelocity, Vector2, ForceMode2D>>(
                AccessTools.Method(typeof(PlayerVelocity), "AddForce",
                    new System.Type[] { typeof(Vector2), typeof(ForceMode2D) }));

        internal static void AddForce(Player player, Vector2 force)
        {
            PlayerVelocity velocity = Velocity(player);
            if (velocity != null)
                addForce(velocity, force, ForceMode2D.Force);
        }

        internal static void Impulse(Player player, Vector2 impulse)
        {
            PlayerVelocity velocity = Velocity(player);
            if (velocity != null)
                addForce(velocity, impulse, ForceMode2D.Impulse);
        }

        internal static Vector2 CurrentVelocity(Player player)
        {
            PlayerVelocity velocity = Velocity(player);
            return velocity == null ? Vector2.zero : velocityRef(velocity);
        }

        internal static void Stop(Player player)
        {
            PlayerVelocity velocity = Velocity(player);
            if (velocity != null)
                velocityRef(velocity) = Vector2.zero;
        }

        internal static void Teleport(Player player, Vector2 target)
        {
            PlayerVelocity velocity = Velocity(player);
            if (velocity == null)
                return;

            // Velocity is cleared as well, so the player does not keep its old motion at the new
            // position.
            velocity.position = target;
            velocityRef(velocity) = Vector2.zero;
        }

        /// <summary>
        /// Downward velocity is cancelled first so a falling player still rises by the full launch,
        /// while upward velocity is kept and added to. The impulse is 0.01 × multiplier × mass ×
        /// jump upForce; for example, multiplier 2, mass 100 and upForce 1000 give 2000. Does
        /// nothing when the player has no jump component.
        /// </summary>
        internal static void Launch(Player player, float jumpMultiplier)
        {
            PlayerVelocity velocity = Velocity(player);
            if (velocity == null || player.data.jump == null)
                return;

            Vector2 current = velocityRef(velocity);
            if (current.y < 0f)
            {
                current.y = 0f;
                velocityRef(velocity) = current;
            }

            float mass = massRef(velocity);
            float impulse = JumpScale * jumpMultiplier * mass * player.data.jump.upForce;
            addForce(velocity, Vector2.up * impulse, ForceMode2D.Impulse);
        }

        private static PlayerVelocity Velocity(Player player)
        {
            return player == null || player.data == null ? null : player.data.playerVel;
        }
    }
}
