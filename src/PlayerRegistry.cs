/*
 * Keeps a list of the distinct players registered so far.
 */
using System.Collections.Generic;

namespace VeryBalancedRoundsMod
{
    internal static class PlayerRegistry
    {
        private static readonly List<Player> known = new List<Player>();

        internal static void Register(Player player)
        {
            if (player == null)
                return;

            // Unity's null check drops destroyed players here, and ReferenceEquals keeps one entry
            // per player.
            known.RemoveAll(p => p == null);
            for (int i = 0; i < known.Count; i++)
            {
                if (ReferenceEquals(known[i], player))
                    return;
            }
            known.Add(player);
        }

        /// <summary>
        /// Returns the live list, not a copy.
        /// </summary>
        internal static List<Player> Known
        {
            get { return known; }
        }
    }
}
