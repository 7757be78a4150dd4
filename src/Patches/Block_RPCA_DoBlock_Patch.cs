using HarmonyLib;
using UnityEngine;

namespace VeryBalancedRoundsMod.Patches
{
    // Portal Gun teleports its owner to the aim point on a default block;
    // Block Lover heals on every block that is not a shield charge.
    [HarmonyPatch(typeof(Block), "RPCA_DoBlock")]
    internal static class Block_RPCA_DoBlock_Patch
    {
        /// <summary>
        /// Only genuine default blocks count here, not effect-only replays. Only the owner's client
        /// teleports.
        /// </summary>
        private static void Prefix(Block __instance, BlockTrigger.BlockTriggerType triggerType, bool onlyBlockEffects)
        {
            if (onlyBlockEffects || triggerType != BlockTrigger.BlockTriggerType.Default)
                return;

            CharacterData data = __instance.GetComponent<CharacterData>();
            if (data == null || data.player == null)
                return;

            if (!CardTools.HasCard(data.player, "Portal Gun") || !CardTools.IsMine(data.player))
                return;

            PlayerPhysics.Teleport(data.player, Cards.PortalGunCard.AimPoint(data));
        }

        /// <summary>
        /// This runs on every client that receives the block, and for every trigger except
        /// ShieldCharge, including effect-only calls.
        /// </summary>
        private static void Postfix(Block __instance, BlockTrigger.BlockTriggerType triggerType)
        {
            if (triggerType == BlockTrigger.BlockTriggerType.ShieldCharge)
                return;

            CharacterData data = __instance.GetComponent<CharacterData>();
            if (data == null || data.player == null || data.healthHandler == null)
                return;

            int stacks = CardTools.CountCards(data.player, "Iloveblockbuild");
            if (stacks <= 0)
                return;

            // 25% of max HP per stack.
            data.healthHandler.Heal(data.maxHealth * 0.25f * stacks);
        }
    }
}
