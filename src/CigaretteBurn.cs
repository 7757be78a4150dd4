using UnboundLib;
using UnityEngine;

namespace VeryBalancedRoundsMod
{
    /// <summary>
    /// Five Hundred Cigarettes: the holder loses 5% of max health per second
    /// per stack, sent to every client in quarter-second ticks. The drain
    /// pauses while Last Breath is active.
    /// </summary>
    internal class CigaretteBurn : FightScoped
    {
        internal const float HealthLossPerSecond = 0.05f;

        private const float Interval = 0.25f;

        private float pending;

        protected override void OnFightTick()
        {
            Player owner = Owner;
            // Only the holder's client counts time and sends ticks, and the remote call applies
            // each tick on every client.
            if (!CardTools.IsMine(owner)) { return; }
            int stacks = CardTools.CountCards(owner, "500 Cigarettes");
            if (stacks <= 0 || data.maxHealth <= 0f || LastBreath.IsActiveOn(owner))
            {
                // The leftover time is dropped while paused, so resuming doesn't fire a backlog of
                // ticks.
                pending = 0f;
                return;
            }

            pending += Time.deltaTime;
            // This is a loop so that a long frame sends every tick it covered: a 0.6 s frame sends
            // two ticks and keeps 0.1 s.
            while (pending >= Interval)
            {
                pending -= Interval;
                // At 100 max health and one stack, one tick is 100 × 0.05 × 0.25 = 1.25.
                float amount = data.maxHealth
                    * HealthLossPerSecond * Interval * stacks;
                NetworkingManager.RPC(
                    typeof(CigaretteBurn), nameof(RPCA_LoseHealth), owner.playerID, amount);
            }
        }

        protected override void OnFightEnd()
        {
            pending = 0f;
        }

        protected override void ClearAccumulated()
        {
            pending = 0f;
        }

        /// <summary>
        /// Sends one smoke heal for the player to every client.
        /// </summary>
        internal static void SendSmokeHeal(Player player, float amount)
        {
            if (player == null || amount <= 0f) { return; }
            NetworkingManager.RPC(
                typeof(CigaretteBurn), nameof(RPCA_SmokeHeal), player.playerID, amount);
        }

        // ------------------------------------------------------------------
        // Remote calls.
        // ------------------------------------------------------------------

        /// <summary>
        /// Applied on every client; the player is found by ID. A drop to zero
        /// or below kills them.
        /// </summary>
        [UnboundLib.Networking.UnboundRPC]
        private static void RPCA_LoseHealth(int playerID, float amount)
        {
            Player player = PlayerWithID(playerID);
            // Unknown IDs and players who are already dead are skipped, so a late call can't kill
            // twice.
            if (player == null || player.data == null || player.data.dead) { return; }
            // Health is lowered directly rather than through the damage call, and every client
            // runs the kill check itself.
            player.data.health -= amount;
            if (player.data.health <= 0f)
            {
                CardTools.Kill(player);
            }
        }

        /// <summary>The cigarettes' smoke heal, applied on every client.</summary>
        [UnboundLib.Networking.UnboundRPC]
        private static void RPCA_SmokeHeal(int playerID, float amount)
        {
            Player player = PlayerWithID(playerID);
            if (player == null || player.data == null || player.data.dead) { return; }
            if (player.data.healthHandler != null)
            {
                player.data.healthHandler.Heal(amount);
            }
        }

        private static Player PlayerWithID(int playerID)
        {
            var all = CardTools.AllPlayers();
            for (int i = 0; i < all.Count; i++)
            {
                if (all[i] != null && all[i].playerID == playerID) { return all[i]; }
            }
            return null;
        }

        internal static CigaretteBurn Ensure(Player player) =>
            EnsureOn<CigaretteBurn>(player);
    }
}
