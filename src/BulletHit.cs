namespace VeryBalancedRoundsMod
{
    /// <summary>
    /// Collision bookkeeping for the damage patch: a hit announces its
    /// shooter, victim, impact speed and crit, and a damage call that matches
    /// shooter and victim exactly claims the announcement once — so other
    /// damage inherits nothing.
    /// </summary>
    internal static class BulletHit
    {
        private static bool pending;
        private static Player shooter;
        private static Player victim;
        private static float impactSpeed;
        private static bool crit;

        internal static void Begin(Player hitShooter, Player hitVictim, float speed, bool isCrit)
        {
            // There is a single static slot, so a new Begin overwrites any unclaimed announcement.
            pending = true;
            shooter = hitShooter;
            victim = hitVictim;
            impactSpeed = speed;
            crit = isCrit;
        }

        internal static void End()
        {
            // Called directly, this discards an announcement that no damage call claimed.
            pending = false;
            shooter = null;
            victim = null;
            impactSpeed = 0f;
            crit = false;
        }

        internal static bool TryClaim(Player attacker, Player target, out float speed, out bool isCrit)
        {
            speed = 0f;
            isCrit = false;
            if (!pending || attacker == null || target == null) { return false; }
            // Both players are compared by reference, so damage from another source or to another
            // target claims nothing.
            if (attacker != shooter || target != victim) { return false; }
            speed = impactSpeed;
            isCrit = crit;
            End(); // single-shot: the announcement serves this one call
            return true;
        }
    }
}
