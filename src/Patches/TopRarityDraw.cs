/*
 * Steers card draws toward the rarest tier for a picker with pending HighRarityPicks. Postfixes on
 * CardChoice.GetRanomCard and on the ModdingUtils draw pass their result to TopRarityDraw.Rewrite.
 * Rewrite finds the lowest RarityLib weight among cards the picker may legally take and, unless
 * the drawn card already sits there, returns a random card at that weight. A prefix and finalizer
 * on the ModdingUtils draw scale the lucky tiers' calculatedRarity by one plus the picker's luck
 * and write the saved values back afterwards.
 */
using HarmonyLib;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace VeryBalancedRoundsMod.Patches
{
    // While a player has high-rarity picks pending, every draw for that player
    // comes from the rarest tier the player can still take. A drawn card that
    // is already in that tier is kept.
    internal static class TopRarityDraw
    {
        /// <summary>
        /// Float tolerance: weights within this of the floor count as the same tier.
        /// </summary>
        private const float SameTier = 0.0001f;
        /// <summary>
        /// pickerType decides whether pickrID is read as a player ID or a team ID.
        /// </summary>
        private static readonly AccessTools.FieldRef<CardChoice, PickerType> pickerTypeRef = AccessTools.FieldRefAccess<CardChoice, PickerType>("pickerType");
        private static readonly AccessTools.FieldRef<CardChoice, List<GameObject>> spawnedCardsRef = AccessTools.FieldRefAccess<CardChoice, List<GameObject>>("spawnedCards");

        internal static GameObject Rewrite(GameObject drawn, CardInfo[] pool)
        {
            CardChoice choice = CardChoice.instance;
            if (choice == null || !choice.IsPicking || pool == null || pool.Length == 0)
                return drawn;

            Player picker = ResolvePicker(choice.pickrID, pickerTypeRef(choice));
            HighRarityPicks pending = picker != null ? picker.GetComponent<HighRarityPicks>() : null;
            if (pending == null)
                return drawn;

            // Marked as soon as a draw reaches the picker.
            pending.MarkOffered();

            List<GameObject> spawned = spawnedCardsRef(choice);

            // Lower weight is rarer, so the minimum takeable weight is the floor; e.g. takeable
            // weights 1, 0.4 and 0.1 give 0.1.
            float floor = float.MaxValue;
            for (int i = 0; i < pool.Length; i++)
            {
                CardInfo card = pool[i];
                if (card != null && CanTake(picker, card, spawned))
                    floor = Mathf.Min(floor, Rarities.Weight(card.rarity));
            }

            if (floor == float.MaxValue)
                return drawn; // nothing here the picker can take

            if (drawn != null)
            {
                CardInfo drawnInfo = drawn.GetComponent<CardInfo>();
                // Only the weight is checked here, so a drawn card at the floor is kept without a
                // CanTake check.
                if (drawnInfo != null && Rarities.Weight(drawnInfo.rarity) <= floor + SameTier)
                    return drawn; // already in the rarest tier
            }

            // Collects every takeable card within SameTier of the floor; CanTake runs again
            // because the first pass kept only the minimum.
            List<CardInfo> atFloor = new List<CardInfo>();
            for (int i = 0; i < pool.Length; i++)
            {
                CardInfo card = pool[i];
                if (card != null && Rarities.Weight(card.rarity) <= floor + SameTier && CanTake(picker, card, spawned))
                    atFloor.Add(card);
            }

            if (atFloor.Count == 0)
                return drawn;

            // The int overload of Random.Range excludes the upper bound, so each collected card is
            // equally likely.
            return atFloor[UnityEngine.Random.Range(0, atFloor.Count)].gameObject;
        }

        /// <summary>
        /// Returns the first player in AllPlayers order who matches pickrID and has HighRarityPicks
        /// active, so with team picking the first active teammate wins; returns null when none
        /// matches.
        /// </summary>
        private static Player ResolvePicker(int pickrID, PickerType pickerType)
        {
            foreach (Player player in CardTools.AllPlayers())
            {
                if (player == null)
                    continue;

                bool same = pickerType == PickerType.Player
                    ? player.playerID == pickrID
                    : player.teamID == pickrID;

                if (same && HighRarityPicks.IsActiveOn(player))
                    return player;
            }

            return null;
        }

        // Re-checks pick legality: cards already offered this pick, the
        // allowMultiple guard, a gun locked to default, and ModdingUtils' rules.
        private static bool CanTake(Player picker, CardInfo card, List<GameObject> spawned)
        {
            // Duplicates are matched by cardName, so different CardInfo objects sharing a name
            // still collide.
            if (spawned != null)
            {
                for (int i = 0; i < spawned.Count; i++)
                {
                    if (spawned[i] == null)
                        continue;

                    CardInfo taken = spawned[i].GetComponent<CardInfo>();
                    if (taken != null && taken.cardName == card.cardName)
                        return false;
                }
            }

            if (!card.allowMultiple && CardTools.HasCard(picker, card.cardName))
                return false;

            Gun gun = card.GetComponent<Gun>();
            // Rejected only when both this card's Gun and the picker's current gun set
            // lockGunToDefault.
            if (gun != null && gun.lockGunToDefault && picker.data != null && picker.data.weaponHandler != null && picker.data.weaponHandler.gun != null && picker.data.weaponHandler.gun.lockGunToDefault)
                return false;

            return ModdingUtils.Utils.Cards.instance == null || ModdingUtils.Utils.Cards.instance.PlayerIsAllowedCard(picker, card);
        }
    }

    [HarmonyPatch(typeof(CardChoice), "GetRanomCard")]
    internal static class CardChoice_GetRanomCard_Patch
    {
        private static void Postfix(CardChoice __instance, ref GameObject __result)
        {
            if (__instance == null)
                return;

            // Luck redraws first, then the top-rarity floor applies.
            __result = Luck.Redraw(__result, __instance.cards, Luck.OfCurrentPicker());
            // Rewrite receives Luck.Redraw's result, so it may replace a lucky draw that is not at
            // the floor.
            __result = TopRarityDraw.Rewrite(__result, __instance.cards);
        }
    }

    /// <summary>
    /// These attributes place this prefix ahead of RarityLib's patches on the same draw.
    /// </summary>
    [HarmonyPatch]
    [HarmonyBefore("root.rarity.lib")][HarmonyPriority(Priority.First)]
    internal static class ModdingUtils_OrignialGetRanomCard_LuckPatch
    {
        // Raises the lucky tiers' weights for the inner draw and restores them
        // afterwards, also when the draw throws.
        private static readonly List<KeyValuePair<RarityLib.Utils.Rarity, float>> raised = new List<KeyValuePair<RarityLib.Utils.Rarity, float>>();

        private static System.Reflection.MethodBase TargetMethod()
        {
            return AccessTools.Method(typeof(ModdingUtils.Patches.CardChoicePatchGetRanomCard), "OrignialGetRanomCard", new[] { typeof(CardInfo[]) });
        }

        private static void Prefix()
        {
            // Restoring first undoes any raise still recorded before new values are saved, so the
            // multiplier does not compound.
            Restore();

            float luck = Luck.OfCurrentPicker();
            if (luck <= 0f)
                return;

            foreach (RarityLib.Utils.Rarity rarity in RarityLib.Utils.RarityUtils.Rarities.Values)
            {
                if (Luck.IsLuckyTier(rarity))
                {
                    raised.Add(new KeyValuePair<RarityLib.Utils.Rarity, float>(rarity, rarity.calculatedRarity));
                    // E.g. luck 0.5 turns a weight of 0.1 into 0.15; the saved 0.1 is written back
                    // after the draw.
                    rarity.calculatedRarity *= 1f + luck;
                }
            }
        }

        private static void Finalizer()
        {
            Restore();
        }

        private static void Restore()
        {
            for (int i = 0; i < raised.Count; i++)
                raised[i].Key.calculatedRarity = raised[i].Value;

            // Clearing makes a second Restore, as when Prefix and then Finalizer run it, change
            // nothing.
            raised.Clear();
        }
    }

    [HarmonyPatch]
    internal static class ModdingUtils_OrignialGetRanomCard_Patch
    {
        private static System.Reflection.MethodBase TargetMethod()
        {
            return AccessTools.Method(typeof(ModdingUtils.Patches.CardChoicePatchGetRanomCard), "OrignialGetRanomCard", new[] { typeof(CardInfo[]) });
        }

        private static void Postfix(CardInfo[] cards, ref GameObject __result)
        {
            __result = TopRarityDraw.Rewrite(__result, cards);
        }
    }
}
