/*
 * BepInEx plugin entry point. Awake applies every Harmony patch in the assembly, and since Unity
 * runs Awake before Start, the patches are in place before Start builds the custom cards. Start
 * builds the cards once RarityLib has registered rarities, waiting up to 60 frames if needed. It
 * also adds two game-mode hooks. At each point start, every IPointReset component on every player
 * is reset along with several static per-point states. At each pick end, every HighRarityPicks
 * component gets EndPickPhase.
 */
using BepInEx;
using HarmonyLib;
using System;
using System.Collections;
using System.Collections.Generic;
using UnboundLib;
using UnboundLib.Cards;
using UnboundLib.GameModes;
using UnityEngine;

namespace VeryBalancedRoundsMod
{
    /// <summary>
    /// Hard dependencies stop BepInEx from loading this plugin unless these three load, and make
    /// them load first.
    /// </summary>
    [BepInDependency(UnboundGuid, BepInDependency.DependencyFlags.HardDependency)]
    [BepInDependency(ModdingUtilsGuid, BepInDependency.DependencyFlags.HardDependency)]
    [BepInDependency(RarityLibGuid, BepInDependency.DependencyFlags.HardDependency)]
    [BepInPlugin(ModId, ModName, Version)]
    [BepInProcess("Rounds.exe")]
    public class VeryBalancedPlugin : BaseUnityPlugin
    {
        private const string UnboundGuid = "com.willis.rounds.unbound";
        private const string ModdingUtilsGuid = "pykess.rounds.plugins.moddingutils";
        private const string RarityLibGuid = "root.rarity.lib";

        public const string ModId = "com.seldatro.rounds.verybalancedroundsmod";
        public const string ModName = "Very Balanced Rounds Mod";
        public const string Version = "0.19.0";
        public const string ModInitials = "VB";

        /// <summary>
        /// Set in Awake; stays null until the plugin object wakes.
        /// </summary>
        internal static VeryBalancedPlugin Instance { get; private set; }

        private void Awake()
        {
            Instance = this;
            // PatchAll scans this assembly for [HarmonyPatch] classes, including those that pick
            // their target through TargetMethod, under the ModId Harmony ID.
            new Harmony(ModId).PatchAll();
        }

        private void Start()
        {
            // Builds at once if rarities exist; otherwise it polls once per frame, since the
            // Legendary cards depend on RarityLib rarities.
            if (RarityLib.Utils.RarityUtils.Rarities.Count > 0)
                RegisterCards();
            else
                StartCoroutine(RegisterCardsWhenRaritiesReady());

            GameModeManager.AddHook("PointStart", ResetPerPointState);

            GameModeManager.AddHook("PickEnd", ConsumeHighRarityPicks);
            Unbound.RegisterCredits(ModName, new[] { "Seldatro" }, "Thunderstore", "https://thunderstore.io/c/rounds/p/LordeTro/VeryBalancedRoundsMod/");
            Logger.LogInfo($"{ModName} v{Version} loaded.");
        }

        private IEnumerator RegisterCardsWhenRaritiesReady()
        {
            int waited = 0;
            // The check compares before incrementing and short-circuits when rarities are ready,
            // so at most 60 frames are yielded: waited runs 0 to 59 inside the loop and the 61st
            // check sees 60.
            while (RarityLib.Utils.RarityUtils.Rarities.Count == 0 && waited++ < 60)
                yield return null;

            // After the timeout the error is logged but registration still runs, so cards needing
            // the missing rarities can fail to build.
            if (RarityLib.Utils.RarityUtils.Rarities.Count == 0)
                Logger.LogError("RarityLib never finished registering rarities; Legendary cards cannot be built.");

            RegisterCards();
        }

        /// <summary>
        /// Builds 78 cards through UnboundLib's CustomCard.BuildCard, one call per card class, in
        /// this order.
        /// </summary>
        internal static void RegisterCards()
        {
            CustomCard.BuildCard<Cards.GlasserCannonCard>();
            CustomCard.BuildCard<Cards.McDonaldsCard>();
            CustomCard.BuildCard<Cards.GremlinCard>();
            CustomCard.BuildCard<Cards.BirdKillerCard>();
            CustomCard.BuildCard<Cards.InevitableCard>();
            CustomCard.BuildCard<Cards.BlockHaterCard>();
            CustomCard.BuildCard<Cards.BlockLoverCard>();
            CustomCard.BuildCard<Cards.MahoragaCard>();
            CustomCard.BuildCard<Cards.TitanKillerCard>();
            CustomCard.BuildCard<Cards.BalancedCard>();
            CustomCard.BuildCard<Cards.RevUpCard>();
            CustomCard.BuildCard<Cards.GigaDrumMagCard>();
            CustomCard.BuildCard<Cards.CardCounterCard>();
            CustomCard.BuildCard<Cards.RandomCritsCard>();
            CustomCard.BuildCard<Cards.InfinityCard>();
            CustomCard.BuildCard<Cards.SwordCard>();
            CustomCard.BuildCard<Cards.ConnersPrideCard>();
            CustomCard.BuildCard<Cards.LastBreathCard>();
            CustomCard.BuildCard<Cards.FraudCard>();
            CustomCard.BuildCard<Cards.PrestigeCard>();
            CustomCard.BuildCard<Cards.TouchTheWallCard>();
            CustomCard.BuildCard<Cards.WhippedCard>();
            CustomCard.BuildCard<Cards.SuperQuickReloadCard>();
            CustomCard.BuildCard<Cards.IconOfSinCard>();
            CustomCard.BuildCard<Cards.ParticleAcceleratorCard>();
            CustomCard.BuildCard<Cards.DensityCard>();
            CustomCard.BuildCard<Cards.MtgPlayerCard>();
            CustomCard.BuildCard<Cards.BlackHoleCard>();
            CustomCard.BuildCard<Cards.InvisibleBulletsCard>();
            CustomCard.BuildCard<Cards.TreeCard>();
            CustomCard.BuildCard<Cards.JalranoSideProjectCard>();
            CustomCard.BuildCard<Cards.KirkSpecialCard>();
            CustomCard.BuildCard<Cards.PortalGunCard>();
            CustomCard.BuildCard<Cards.LowesWorkerCard>();
            CustomCard.BuildCard<Cards.LegDayCard>();
            CustomCard.BuildCard<Cards.AKCard>();
            CustomCard.BuildCard<Cards.GoBlueCard>();
            CustomCard.BuildCard<Cards.ClaudesChoiceCard>();
            CustomCard.BuildCard<Cards.UpCard>();
            CustomCard.BuildCard<Cards.DownCard>();
            CustomCard.BuildCard<Cards.MelsaliaHackSpecialCard>();
            CustomCard.BuildCard<Cards.OncelerCard>();
            CustomCard.BuildCard<Cards.BananaCard>();
            CustomCard.BuildCard<Cards.XanesWireManagementCard>();
            CustomCard.BuildCard<Cards.BorderHopCard>();
            CustomCard.BuildCard<Cards.RonaldMcDonaldCard>();
            CustomCard.BuildCard<Cards.HitscanCard>();
            CustomCard.BuildCard<Cards.RailgunCard>();
            CustomCard.BuildCard<Cards.DiscordModCard>();
            CustomCard.BuildCard<Cards.HollowPurpleCard>();
            CustomCard.BuildCard<Cards.DenseBulletsCard>();
            CustomCard.BuildCard<Cards.BlockBuildSpecialCard>();
            CustomCard.BuildCard<Cards.KilldozerCard>();
            CustomCard.BuildCard<Cards.ShulkerCard>();
            CustomCard.BuildCard<Cards.DroneStrikeCard>();
            CustomCard.BuildCard<Cards.CRamCard>();
            CustomCard.BuildCard<Cards.TheIslandCard>();
            CustomCard.BuildCard<Cards.TheLoraxCard>();
            CustomCard.BuildCard<Cards.SuperShotgunCard>();
            CustomCard.BuildCard<Cards.FiveHundredCigarettesCard>();
            CustomCard.BuildCard<Cards.AtomicBombCard>();
            CustomCard.BuildCard<Cards.AsuFratLeaderCard>();
            CustomCard.BuildCard<Cards.FlavorfulGarlicCard>();
            CustomCard.BuildCard<Cards.ProjectileDysfunctionCard>();
            CustomCard.BuildCard<Cards.RareArtifactCard>();
            CustomCard.BuildCard<Cards.LegendaryArtifactCard>();
            CustomCard.BuildCard<Cards.DaedalusStormbowCard>();
            CustomCard.BuildCard<Cards.PatienceCard>();
            CustomCard.BuildCard<Cards.ZepplinCard>();
            CustomCard.BuildCard<Cards.LoudCard>();
            CustomCard.BuildCard<Cards.TrueHusserCard>();
            CustomCard.BuildCard<Cards.ImbalanceCard>();
            CustomCard.BuildCard<Cards.GetOutOfMySwampCard>();
            CustomCard.BuildCard<Cards.GamblerCard>();
            CustomCard.BuildCard<Cards.TrueJohnPorkCard>();
            CustomCard.BuildCard<Cards.GJCard>();
            CustomCard.BuildCard<Cards.DeathNoteCard>();
            CustomCard.BuildCard<Cards.PatrickCard>();
        }

        /// <summary>
        /// Runs on each PointStart. It calls ResetForPoint on every IPointReset found on each
        /// player and its children, then resets static state kept by GoBlueGrace and two card
        /// classes.
        /// </summary>
        private static IEnumerator ResetPerPointState(IGameModeHandler gameModeHandler)
        {
            foreach (Player player in CardTools.AllPlayers())
            {
                if (player == null)
                    continue;

                // Passing true includes inactive objects, so disabled components are still reset.
                foreach (IPointReset component in player.GetComponentsInChildren<IPointReset>(true))
                    component.ResetForPoint();
            }

            Patches.GoBlueGrace.ResetForPoint();
            Cards.ClaudesChoiceCard.ResetCooldowns();
            Cards.XanesWireManagementCard.ResetGuards();
            // The hook signature requires an IEnumerator; yield break ends it in the same frame
            // without waiting.
            yield break;
        }

        /// <summary>
        /// Runs on each PickEnd. Every HighRarityPicks on each player or its children, inactive
        /// ones included, gets EndPickPhase, then the coroutine ends in the same frame.
        /// </summary>
        private static IEnumerator ConsumeHighRarityPicks(IGameModeHandler gameModeHandler)
        {
            foreach (Player player in CardTools.AllPlayers())
            {
                if (player == null)
                    continue;

                foreach (HighRarityPicks pool in player.GetComponentsInChildren<HighRarityPicks>(true))
                    pool.EndPickPhase();
            }

            yield break;
        }
    }
}
