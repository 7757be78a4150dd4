using UnityEngine;

namespace VeryBalancedRoundsMod
{
    /// <summary>
    /// Parked on a player for Touch the Wall: a count of picks that draw from
    /// above common. Three are granted, and one is spent at the end of each
    /// pick phase in which the holder was offered cards.
    /// </summary>
    internal class HighRarityPicks : MonoBehaviour
    {
        internal const int PicksGranted = 3;

        /// <summary>Picks not yet spent.</summary>
        internal int PicksRemaining { get; private set; }

        /// <summary>A pick phase offered the holder cards since the last
        /// update, so it costs a pick.</summary>
        private bool offeredThisPhase;

        internal void Grant()
        {
            // Granting again refills the count to three rather than adding to it, and forgets any
            // offer in the current phase.
            PicksRemaining = PicksGranted;
            offeredThisPhase = false;
        }

        internal void MarkOffered()
        {
            offeredThisPhase = true;
        }

        internal void EndPickPhase()
        {
            // A phase without an offer costs nothing, and the count never goes below zero.
            if (offeredThisPhase && PicksRemaining > 0) { PicksRemaining--; }
            offeredThisPhase = false;
        }

        internal static HighRarityPicks EnsureOn(Player player)
        {
            HighRarityPicks picks = player.GetComponent<HighRarityPicks>();
            if (picks == null) { picks = player.gameObject.AddComponent<HighRarityPicks>(); }
            return picks;
        }

        /// <summary>True when the player holds the card with picks still unspent.</summary>
        internal static bool IsActiveOn(Player player)
        {
            if (player == null) { return false; }
            HighRarityPicks picks = player.GetComponent<HighRarityPicks>();
            // Losing the card turns this off without spending picks, and the remaining picks count
            // again if the card returns.
            return picks != null && picks.PicksRemaining > 0
                && CardTools.HasCard(player, "Touch the Wall");
        }
    }
}
