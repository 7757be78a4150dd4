/*
 * Defines the mod's cards as VeryBalancedCard subclasses. Each one supplies a title, description,
 * rarity, theme and stat lines, and in SetupCard sets allowMultiple along with any stat
 * multipliers or additions. Cards whose effect needs per-player state attach a component in
 * OnAddCard after calling the base method. A few cards expose static helpers that other hooks call
 * on hits, damage, chat and attacks; these find holders by the card's title string through
 * CardTools.HasCard, so that string and GetTitle must stay identical. Two cards keep static
 * per-playerID tables that last until ResetCooldowns or ResetGuards empties them.
 */
using System.Collections.Generic;
using UnityEngine;

namespace VeryBalancedRoundsMod.Cards {
    /// <summary>
    /// A stackable gun-stat card with an empty description, so its two stat lines are the only text
    /// the player sees.
    /// </summary>
    public class AKCard : VeryBalancedCard {
        public override void SetupCard(CardInfo cardInfo, Gun gun, ApplyCardStats cardStats, CharacterStatModifiers statModifiers) {
            // True lets the card be offered and taken again after a player already holds a copy.
            cardInfo.allowMultiple = true;
            // attackSpeed is a delay multiplier, so 0.5 is twice the shots, the +100% shown. Ammo is
            // added: 27 on top of the starting 3 makes a 30-round magazine.
            gun.attackSpeed = 0.5f;
            gun.ammo = 27;
        }

        protected override string GetTitle() => "AK";
        protected override string GetDescription() => "";
        protected override CardInfo.Rarity GetRarity() => CardInfo.Rarity.Uncommon;
        protected override CardThemeColor.CardThemeColorType GetTheme() => CardThemeColor.CardThemeColorType.FirepowerYellow;
        /// <summary>
        /// The amounts shown are plain text and are not derived from SetupCard, so changing a value
        /// there means editing the matching string here by hand. In this file the flag is true on
        /// lines shown as gains and false on drawbacks.
        /// </summary>
        protected override CardInfoStat[] GetStats() => new CardInfoStat[] {
            Stat("Attack speed", "+100%", true, CardInfoStat.SimpleAmount.aLotOf),
            Stat("Ammo", "+27", true, CardInfoStat.SimpleAmount.aLotOf),
        };
    }

    /// <summary>
    /// Gives no stats of its own and only exposes DamageMultiplier, which is computed fresh from
    /// both players' hands on each call.
    /// </summary>
    public class AsuFratLeaderCard : VeryBalancedCard {
        /// <summary>
        /// The bonus per card of lead. It is shared with DamageMultiplier and matches the 10% in
        /// the description.
        /// </summary>
        internal const float BonusPerCard = 0.1f;

        public override void SetupCard(CardInfo cardInfo, Gun gun, ApplyCardStats cardStats, CharacterStatModifiers statModifiers) {
            // Only one copy can be held, so the bonus never stacks from duplicates.
            cardInfo.allowMultiple = false;
        }

        // +10% for each card the attacker holds more than the victim; never below 1
        internal static float DamageMultiplier(Player attacker, Player victim) {
            // Players without this card, or with no data, get a neutral multiplier of 1.
            if (attacker == null || attacker.data == null) {
                return 1f;
            }

            // The title string has to match GetTitle exactly or no player ever counts as a holder.
            if (!CardTools.HasCard(attacker, "ASU Frat Leader")) {
                return 1f;
            }

            // A missing victim holds no cards. 7 cards against 3 gives 1 + 0.1 * 4 = 1.4.
            int lead = CardCount(attacker) - CardCount(victim);
            // A lead of zero or less falls back to 1, and there is no upper cap: a lead of 20
            // cards gives 1 + 0.1 * 20 = 3.
            return lead > 0 ? 1f + BonusPerCard * lead : 1f;
        }

        /// <summary>
        /// Counts every card in currentCards, so duplicates and this card itself all add to a
        /// player's total.
        /// </summary>
        private static int CardCount(Player player) {
            if (player == null || player.data == null || player.data.currentCards == null) {
                return 0;
            }

            return player.data.currentCards.Count;
        }

        protected override string GetTitle() => "ASU Frat Leader";
        protected override string GetDescription() => "Your bullets deal 10% more damage for each card you hold beyond the player you hit.";
        protected override CardInfo.Rarity GetRarity() => CardInfo.Rarity.Uncommon;
        protected override CardThemeColor.CardThemeColorType GetTheme() => CardThemeColor.CardThemeColorType.FirepowerYellow;
        protected override CardInfoStat[] GetStats() => NoStats;
    }

    /// <summary>
    /// SetupCard only blocks duplicates and the card has no stat lines, so the description is the
    /// only text it carries.
    /// </summary>
    public class AtomicBombCard : VeryBalancedCard {
        public override void SetupCard(CardInfo cardInfo, Gun gun, ApplyCardStats cardStats, CharacterStatModifiers statModifiers) {
            cardInfo.allowMultiple = false;
        }

        protected override string GetTitle() => "Atomic Bomb";
        protected override string GetDescription() => "Every shot fires as many bullets as your magazine holds.";
        protected override CardInfo.Rarity GetRarity() => CardInfo.Rarity.Rare;
        protected override CardThemeColor.CardThemeColorType GetTheme() => CardThemeColor.CardThemeColorType.DestructiveRed;
        protected override CardInfoStat[] GetStats() => NoStats;
    }

    /// <summary>
    /// Its stat lines put the health drop under the false flag so it shows as the drawback.
    /// </summary>
    public class BalancedCard : VeryBalancedCard {
        public override void SetupCard(CardInfo cardInfo, Gun gun, ApplyCardStats cardStats, CharacterStatModifiers statModifiers) {
            cardInfo.allowMultiple = true;
            // 1.25 is +25% damage and 0.8 is -20% health, which multiply back to 1.
            gun.damage = 1.25f;
            statModifiers.health = 0.8f;
        }

        protected override string GetTitle() => "Balanced";
        protected override string GetDescription() => "";
        protected override CardInfo.Rarity GetRarity() => CardInfo.Rarity.Common;
        protected override CardThemeColor.CardThemeColorType GetTheme() => CardThemeColor.CardThemeColorType.TechWhite;
        protected override CardInfoStat[] GetStats() => new CardInfoStat[] {
            Stat("Damage", "+25%", true, CardInfoStat.SimpleAmount.Some),
            Stat("Health", "-20%", false, CardInfoStat.SimpleAmount.lower),
        };
    }

    /// <summary>
    /// Stackable, with no stat changes; all of its behaviour hangs on the BananaRest component
    /// added below.
    /// </summary>
    public class BananaCard : VeryBalancedCard {
        public override void SetupCard(CardInfo cardInfo, Gun gun, ApplyCardStats cardStats, CharacterStatModifiers statModifiers) {
            cardInfo.allowMultiple = true;
        }

        public override void OnAddCard(Player player,
                                       Gun gun,
                                       GunAmmo gunAmmo,
                                       CharacterData data,
                                       HealthHandler health,
                                       Gravity gravity,
                                       Block block,
                                       CharacterStatModifiers characterStats) {
            // The base method runs first so the card is applied before the component is ensured.
            base.OnAddCard(player, gun, gunAmmo, data, health, gravity, block, characterStats);
            // Runs on every copy; BananaRest counts the copies for its heal.
            BananaRest.Ensure(player);
        }

        protected override string GetTitle() => "Banana";
        protected override string GetDescription() => "After standing still for 5 seconds, you heal 10% of your max health per second until you move.";
        protected override CardInfo.Rarity GetRarity() => CardInfo.Rarity.Uncommon;
        protected override CardThemeColor.CardThemeColorType GetTheme() => CardThemeColor.CardThemeColorType.NatureBrown;
        protected override CardInfoStat[] GetStats() => NoStats;
    }

    /// <summary>
    /// Single-copy card with no stat changes and no stat lines.
    /// </summary>
    public class BirdKillerCard : VeryBalancedCard {
        public override void SetupCard(CardInfo cardInfo, Gun gun, ApplyCardStats cardStats, CharacterStatModifiers statModifiers) {
            cardInfo.allowMultiple = false;
        }

        protected override string GetTitle() => "Bird Killer";
        protected override string GetDescription() => "Your damage ignores respawns: a player you kill stays dead.";
        protected override CardInfo.Rarity GetRarity() => CardInfo.Rarity.Uncommon;
        protected override CardThemeColor.CardThemeColorType GetTheme() => CardThemeColor.CardThemeColorType.DestructiveRed;
        protected override CardInfoStat[] GetStats() => NoStats;
    }

    /// <summary>
    /// Stackable card whose behaviour hangs entirely on the BlackHole component.
    /// </summary>
    public class BlackHoleCard : VeryBalancedCard {
        public override void SetupCard(CardInfo cardInfo, Gun gun, ApplyCardStats cardStats, CharacterStatModifiers statModifiers) {
            cardInfo.allowMultiple = true;
        }

        public override void OnAddCard(Player player,
                                       Gun gun,
                                       GunAmmo gunAmmo,
                                       CharacterData data,
                                       HealthHandler health,
                                       Gravity gravity,
                                       Block block,
                                       CharacterStatModifiers characterStats) {
            base.OnAddCard(player, gun, gunAmmo, data, health, gravity, block, characterStats);
            // Runs again for every copy picked, so BlackHole.Ensure is called once per copy and
            // must cope with repeated calls.
            BlackHole.Ensure(player);
        }

        protected override string GetTitle() => "Black Hole";
        protected override string GetDescription() => "While you fight, enemies within 10 units are pulled toward you.";
        protected override CardInfo.Rarity GetRarity() => CardInfo.Rarity.Rare;
        protected override CardThemeColor.CardThemeColorType GetTheme() => CardThemeColor.CardThemeColorType.EvilPurple;
        protected override CardInfoStat[] GetStats() => NoStats;
    }

    /// <summary>
    /// Single-copy card with no setup beyond blocking duplicates; the description states its
    /// once-per-0.1-seconds limit.
    /// </summary>
    public class BlockBuildSpecialCard : VeryBalancedCard {
        public override void SetupCard(CardInfo cardInfo, Gun gun, ApplyCardStats cardStats, CharacterStatModifiers statModifiers) {
            cardInfo.allowMultiple = false;
        }

        protected override string GetTitle() => "The Block Build Special";
        protected override string GetDescription() => "Every shot also sets off your block effects, at most once every 0.1 seconds.";
        protected override CardInfo.Rarity GetRarity() => CardInfo.Rarity.Rare;
        protected override CardThemeColor.CardThemeColorType GetTheme() => CardThemeColor.CardThemeColorType.DefensiveBlue;
        protected override CardInfoStat[] GetStats() => NoStats;
    }

    /// <summary>
    /// Stackable, yet SetupCard changes no stats and there are no stat lines.
    /// </summary>
    public class BlockHaterCard : VeryBalancedCard {
        public override void SetupCard(CardInfo cardInfo, Gun gun, ApplyCardStats cardStats, CharacterStatModifiers statModifiers) {
            cardInfo.allowMultiple = true;
        }

        protected override string GetTitle() => "Ihateblockbuild";
        protected override string GetDescription() => "Your blocked bullets still deal 25% of their damage.";
        protected override CardInfo.Rarity GetRarity() => CardInfo.Rarity.Uncommon;
        protected override CardThemeColor.CardThemeColorType GetTheme() => CardThemeColor.CardThemeColorType.DestructiveRed;
        protected override CardInfoStat[] GetStats() => NoStats;
    }

    /// <summary>
    /// Stackable card with no stat changes, shown to players through its description alone.
    /// </summary>
    public class BlockLoverCard : VeryBalancedCard {
        public override void SetupCard(CardInfo cardInfo, Gun gun, ApplyCardStats cardStats, CharacterStatModifiers statModifiers) {
            cardInfo.allowMultiple = true;
        }

        protected override string GetTitle() => "Iloveblockbuild";
        protected override string GetDescription() => "Every block heals you for 25% of your max health.";
        protected override CardInfo.Rarity GetRarity() => CardInfo.Rarity.Uncommon;
        protected override CardThemeColor.CardThemeColorType GetTheme() => CardThemeColor.CardThemeColorType.DefensiveBlue;
        protected override CardInfoStat[] GetStats() => NoStats;
    }

    /// <summary>
    /// Its only visible text is the out-of-bounds stat line, flagged as a gain because the number
    /// shown is a reduction in damage taken.
    /// </summary>
    public class BorderHopCard : VeryBalancedCard {
        public override void SetupCard(CardInfo cardInfo, Gun gun, ApplyCardStats cardStats, CharacterStatModifiers statModifiers) {
            cardInfo.allowMultiple = true;
        }

        protected override string GetTitle() => "Border Hop";
        protected override string GetDescription() => "";
        protected override CardInfo.Rarity GetRarity() => CardInfo.Rarity.Common;
        protected override CardThemeColor.CardThemeColorType GetTheme() => CardThemeColor.CardThemeColorType.DefensiveBlue;
        protected override CardInfoStat[] GetStats() => new CardInfoStat[] {
            Stat("Out of bounds damage", "-80%", true, CardInfoStat.SimpleAmount.aLotLower),
        };
    }

    /// <summary>
    /// The stat line uses notAssigned because the bonus grows with the hand and has no single fixed
    /// size to show.
    /// </summary>
    public class CardCounterCard : VeryBalancedCard {
        public override void SetupCard(CardInfo cardInfo, Gun gun, ApplyCardStats cardStats, CharacterStatModifiers statModifiers) {
            cardInfo.allowMultiple = true;
        }

        protected override string GetTitle() => "Card Counter";
        protected override string GetDescription() => "";
        protected override CardInfo.Rarity GetRarity() => CardInfo.Rarity.Rare;
        protected override CardThemeColor.CardThemeColorType GetTheme() => CardThemeColor.CardThemeColorType.MagicPink;
        protected override CardInfoStat[] GetStats() => new CardInfoStat[] {
            Stat("Damage", "+15% per card you hold", true, CardInfoStat.SimpleAmount.notAssigned),
        };
    }

    /// <summary>
    /// A single-copy card whose effect lives in the static OnHit, gated by a per-attacker cooldown
    /// kept in readyAt.
    /// </summary>
    public class ClaudesChoiceCard : VeryBalancedCard {
        /// <summary>
        /// Seconds between triggers for the same attacker, matching the 3 seconds in the
        /// description.
        /// </summary>
        internal const float Cooldown = 3f;
        /// <summary>
        /// Shulker's launch, as ProjectileHit_DoHit_Patch uses it.
        /// </summary>
        private const float LaunchMultiplier = 10f;

        /// <summary>
        /// Time.time at which each playerID may trigger again. Cleared at every point start.
        /// </summary>
        private static readonly Dictionary<int, float> readyAt = new Dictionary<int, float>();

        public override void SetupCard(CardInfo cardInfo, Gun gun, ApplyCardStats cardStats, CharacterStatModifiers statModifiers) {
            cardInfo.allowMultiple = false;
        }

        // Called for every hostile hit on a fighting player; picks one of the two effects at random.
        internal static void OnHit(Player attacker, Player victim) {
            // Either side missing ends the call before the cooldown table is touched.
            if (attacker == null || victim == null) {
                return;
            }

            // The title string must equal GetTitle for any holder to be found.
            if (!CardTools.HasCard(attacker, "Claude's Choice")) {
                return;
            }

            float ready;
            // Hits while the cooldown runs do nothing and do not restart it.
            if (readyAt.TryGetValue(attacker.playerID, out ready) && Time.time < ready) {
                return;
            }

            // The cooldown is stamped before the effect is chosen, so every trigger spends it
            // whichever branch runs. A trigger at 12.0 s sets ready to 15.0 s: a hit at 14.9 s is
            // ignored and a hit at 15.0 s triggers, since 15.0 < 15.0 is false.
            readyAt[attacker.playerID] = Time.time + Cooldown;

            // Random.value falls between 0 and 1, so each branch is taken about half the time.
            if (UnityEngine.Random.value < 0.5f) {
                // The Kirk Special's explosion: 2.5x the bullet damage, range 4, 1 s after the hit.
                if (VeryBalancedPlugin.Instance != null) {
                    // The damage is worked out at hit time and passed by value, so later changes
                    // to the attacker's bullet damage do not change an explosion that is already
                    // queued.
                    float damage = CardTools.BulletDamage(attacker) * KirkSpecialCard.DamageMultiplier;
                    // Starting the coroutine on the plugin lets OnHit return at once while the
                    // detonation waits out KirkSpecialCard.Delay.
                    VeryBalancedPlugin.Instance.StartCoroutine(Explosions.DetonateAfter(attacker,
                        victim,
                        KirkSpecialCard.Delay,
                        damage,
                        KirkSpecialCard.Range));
                }
            } else if (CardTools.IsMine(victim)) {
                // Shulker's launch, only on the victim's own client so it happens once.
                PlayerPhysics.Launch(victim, LaunchMultiplier);
            }
        }

        /// <summary>
        /// Empties the whole table, so every attacker can trigger again straight away.
        /// </summary>
        internal static void ResetCooldowns() {
            readyAt.Clear();
        }

        protected override string GetTitle() => "Claude's Choice";
        protected override string GetDescription() => "At most once every 3 seconds, a player you hit either explodes a second later or is launched upward, at random.";
        protected override CardInfo.Rarity GetRarity() => CardInfo.Rarity.Rare;
        protected override CardThemeColor.CardThemeColorType GetTheme() => CardThemeColor.CardThemeColorType.MagicPink;
        protected override CardInfoStat[] GetStats() => NoStats;
    }

    /// <summary>
    /// Stackable health card; as a multiplier, each copy compounds, so two copies give 2 * 2 = 4
    /// times health.
    /// </summary>
    public class ConnersPrideCard : VeryBalancedCard {
        public override void SetupCard(CardInfo cardInfo, Gun gun, ApplyCardStats cardStats, CharacterStatModifiers statModifiers) {
            cardInfo.allowMultiple = true;
            // A multiplier of 2 is the +100% on the stat line.
            statModifiers.health = 2f;
        }

        protected override string GetTitle() => "Melsalia's Pride";
        protected override string GetDescription() => "";
        protected override CardInfo.Rarity GetRarity() => CardInfo.Rarity.Uncommon;
        protected override CardThemeColor.CardThemeColorType GetTheme() => CardThemeColor.CardThemeColorType.MagicPink;
        protected override CardInfoStat[] GetStats() => new CardInfoStat[] {
            Stat("Health", "+100%", true, CardInfoStat.SimpleAmount.aLotOf),
        };
    }

    /// <summary>
    /// Single stackable card with no stat changes and no stat lines; only the description explains
    /// the 0.3-second rule.
    /// </summary>
    public class CRamCard : VeryBalancedCard {
        public override void SetupCard(CardInfo cardInfo, Gun gun, ApplyCardStats cardStats, CharacterStatModifiers statModifiers) {
            cardInfo.allowMultiple = true;
        }

        protected override string GetTitle() => "C-Ram";
        protected override string GetDescription() => "Your attack cooldown is squared against 0.3 seconds: below 0.3 s it gets shorter, above it gets longer.";
        protected override CardInfo.Rarity GetRarity() => CardInfo.Rarity.Rare;
        protected override CardThemeColor.CardThemeColorType GetTheme() => CardThemeColor.CardThemeColorType.TechWhite;
        protected override CardInfoStat[] GetStats() => NoStats;
    }

    /// <summary>
    /// Single-copy card that relocates shots by way of the static SkySpawn rather than through stat
    /// changes.
    /// </summary>
    public class DaedalusStormbowCard : VeryBalancedCard {
        /// <summary>
        /// Height above the aim point, in world units, matching the 15 in the description.
        /// </summary>
        internal const float Height = 15f;

        public override void SetupCard(CardInfo cardInfo, Gun gun, ApplyCardStats cardStats, CharacterStatModifiers statModifiers) {
            cardInfo.allowMultiple = false;
        }

        // The round starts Height above the Portal Gun aim point and faces straight down at it.
        internal static void SkySpawn(Player player, out Vector3 position, out Quaternion facing) {
            // Reuses the Portal Gun aim point: PortalGunCard.Range units along the aim, or the
            // player's own spot when they aim nowhere. player and its data are used without a null
            // check, so callers must pass a player that has both.
            Vector2 target = PortalGunCard.AimPoint(player.data);
            // Player at (0, 0) aiming (1, 0) gives a target of (10, 0) and a spawn position of
            // (10, 15). The Vector2 widens to a Vector3 with z of 0.
            position = target + Vector2.up * Height;
            // A round flies along facing * Vector3.right; turning -90 degrees about z points that
            // straight down, onto the target.
            facing = Quaternion.AngleAxis(-90f, Vector3.forward);
        }

        /// <summary>
        /// The description's 15 and 10 units mirror Height and PortalGunCard.Range; changing either
        /// constant needs this text changed too.
        /// </summary>
        protected override string GetTitle() => "Daedalus Stormbow";
        protected override string GetDescription() => "Your bullets rain straight down from 15 units above the spot 10 units along your aim.";
        protected override CardInfo.Rarity GetRarity() => CardInfo.Rarity.Rare;
        protected override CardThemeColor.CardThemeColorType GetTheme() => CardThemeColor.CardThemeColorType.FirepowerYellow;
        protected override CardInfoStat[] GetStats() => NoStats;
    }

    /// <summary>
    /// Single-copy card whose work is done in the static Read, which scans every chat message.
    /// </summary>
    public class DeathNoteCard : VeryBalancedCard {
        public override void SetupCard(CardInfo cardInfo, Gun gun, ApplyCardStats cardStats, CharacterStatModifiers statModifiers) {
            cardInfo.allowMultiple = false;
        }

        // Every chat message passes here; only a holder's message naming another player does anything.
        internal static void Read(string message, int playerViewID) {
            // Empty or null messages return before any player lookup.
            if (string.IsNullOrEmpty(message)) {
                return;
            }

            List<Player> players = CardTools.AllPlayers();
            Player sender = null;
            // The sender is the first player whose view ID equals playerViewID; players with no
            // data or no view are skipped.
            for (int i = 0; i < players.Count; i++) {
                Player player = players[i];
                if (player != null && player.data != null && player.data.view != null
                    && player.data.view.ViewID == playerViewID) {
                    sender = player;
                    break;
                }
            }

            // HasCard is false for a sender that was not found.
            if (!CardTools.HasCard(sender, "Death Note")) {
                return;
            }

            // The whole trimmed message must be the name. " ace " matches a nickname "Ace "
            // because both sides are trimmed and compared ignoring case, while "kill ace" matches
            // nothing.
            string name = message.Trim();
            // The loop keeps going after a match, so every other player with that nickname is
            // marked.
            for (int i = 0; i < players.Count; i++) {
                Player target = players[i];
                // The sender can't write their own name.
                if (target == null || target == sender || target.data == null || target.data.view == null
                    || target.data.view.Owner == null || target.data.view.Owner.NickName == null) {
                    continue;
                }

                if (string.Equals(target.data.view.Owner.NickName.Trim(), name, System.StringComparison.OrdinalIgnoreCase)) {
                    // EnsureOn returns the target's DeathNoteMark, and each matching message calls
                    // Write on it again.
                    DeathNoteMark.EnsureOn(target).Write();
                }
            }
        }

        protected override string GetTitle() => "Death Note";
        protected override string GetDescription() => "Type another player's name in chat: they die after 10 seconds of play.";
        /// <summary>
        /// Uses the unqualified Legendary, not a CardInfo.Rarity member, unlike most cards in this
        /// file.
        /// </summary>
        protected override CardInfo.Rarity GetRarity() => Legendary;
        protected override CardThemeColor.CardThemeColorType GetTheme() => CardThemeColor.CardThemeColorType.EvilPurple;
        protected override CardInfoStat[] GetStats() => NoStats;
    }

    /// <summary>
    /// Stackable; both values are multipliers, and the gravity line is flagged false as the
    /// drawback.
    /// </summary>
    public class DenseBulletsCard : VeryBalancedCard {
        public override void SetupCard(CardInfo cardInfo, Gun gun, ApplyCardStats cardStats, CharacterStatModifiers statModifiers) {
            cardInfo.allowMultiple = true;
            // 1.5 is +50% damage, and a bullet gravity multiplier of 2 is the +100%.
            gun.damage = 1.5f;
            gun.gravity = 2f;
        }

        protected override string GetTitle() => "Dense Bullets";
        protected override string GetDescription() => "";
        protected override CardInfo.Rarity GetRarity() => CardInfo.Rarity.Common;
        protected override CardThemeColor.CardThemeColorType GetTheme() => CardThemeColor.CardThemeColorType.FirepowerYellow;
        protected override CardInfoStat[] GetStats() => new CardInfoStat[] {
            Stat("Damage", "+50%", true, CardInfoStat.SimpleAmount.aLotOf),
            Stat("Bullet gravity", "+100%", false, CardInfoStat.SimpleAmount.aLotOf),
        };
    }

    /// <summary>
    /// The smaller size is flagged true, so it shows as a gain next to the extra health.
    /// </summary>
    public class DensityCard : VeryBalancedCard {
        public override void SetupCard(CardInfo cardInfo, Gun gun, ApplyCardStats cardStats, CharacterStatModifiers statModifiers) {
            cardInfo.allowMultiple = true;
            // 1.5 is +50% health and 0.8 is -20% size, matching the stat lines.
            statModifiers.health = 1.5f;
            statModifiers.sizeMultiplier = 0.8f;
        }

        protected override string GetTitle() => "Density";
        protected override string GetDescription() => "";
        protected override CardInfo.Rarity GetRarity() => CardInfo.Rarity.Uncommon;
        protected override CardThemeColor.CardThemeColorType GetTheme() => CardThemeColor.CardThemeColorType.DefensiveBlue;
        protected override CardInfoStat[] GetStats() => new CardInfoStat[] {
            Stat("Health", "+50%", true, CardInfoStat.SimpleAmount.aLotOf),
            Stat("Size", "-20%", true, CardInfoStat.SimpleAmount.slightlySmaller),
        };
    }

    /// <summary>
    /// Stackable card with no stat changes; its push comes from the DiscordMod component.
    /// </summary>
    public class DiscordModCard : VeryBalancedCard {
        public override void SetupCard(CardInfo cardInfo, Gun gun, ApplyCardStats cardStats, CharacterStatModifiers statModifiers) {
            cardInfo.allowMultiple = true;
        }

        public override void OnAddCard(Player player,
                                       Gun gun,
                                       GunAmmo gunAmmo,
                                       CharacterData data,
                                       HealthHandler health,
                                       Gravity gravity,
                                       Block block,
                                       CharacterStatModifiers characterStats) {
            base.OnAddCard(player, gun, gunAmmo, data, health, gravity, block, characterStats);
            // Called once per copy, so DiscordMod.Ensure must tolerate being called again on the
            // same player.
            DiscordMod.Ensure(player);
        }

        protected override string GetTitle() => "Discord Mod";
        protected override string GetDescription() => "While you fight, enemies within 8 units are pushed away from you, hardest up close.";
        protected override CardInfo.Rarity GetRarity() => CardInfo.Rarity.Uncommon;
        protected override CardThemeColor.CardThemeColorType GetTheme() => CardThemeColor.CardThemeColorType.MagicPink;
        protected override CardInfoStat[] GetStats() => NoStats;
    }

    /// <summary>
    /// Stackable; the gravity line is flagged true, so more gravity shows as a gain.
    /// </summary>
    public class DownCard : VeryBalancedCard {
        public override void SetupCard(CardInfo cardInfo, Gun gun, ApplyCardStats cardStats, CharacterStatModifiers statModifiers) {
            cardInfo.allowMultiple = true;
            // A gravity multiplier of 2 is the +100% on the stat line.
            statModifiers.gravity = 2f;
        }

        protected override string GetTitle() => "Down";
        protected override string GetDescription() => "";
        protected override CardInfo.Rarity GetRarity() => CardInfo.Rarity.Common;
        protected override CardThemeColor.CardThemeColorType GetTheme() => CardThemeColor.CardThemeColorType.ColdBlue;
        protected override CardInfoStat[] GetStats() => new CardInfoStat[] {
            Stat("Gravity", "+100%", true, CardInfoStat.SimpleAmount.aLotOf),
        };
    }

    /// <summary>
    /// Single-copy card that adds the JalranoTimer component when taken.
    /// </summary>
    public class JalranoSideProjectCard : VeryBalancedCard {
        public override void SetupCard(CardInfo cardInfo, Gun gun, ApplyCardStats cardStats, CharacterStatModifiers statModifiers) {
            cardInfo.allowMultiple = false;
        }

        public override void OnAddCard(Player player,
                                       Gun gun,
                                       GunAmmo gunAmmo,
                                       CharacterData data,
                                       HealthHandler health,
                                       Gravity gravity,
                                       Block block,
                                       CharacterStatModifiers characterStats) {
            base.OnAddCard(player, gun, gunAmmo, data, health, gravity, block, characterStats);
            // allowMultiple is false, so this runs once per player in normal picking.
            JalranoTimer.Ensure(player);
        }

        protected override string GetTitle() => "Jalrano's Side Project";
        protected override string GetDescription() => "You die 7 seconds into every fight.";
        protected override CardInfo.Rarity GetRarity() => CardInfo.Rarity.Rare;
        protected override CardThemeColor.CardThemeColorType GetTheme() => CardThemeColor.CardThemeColorType.TechWhite;
        protected override CardInfoStat[] GetStats() => new CardInfoStat[] {
            Stat("Block cooldown", "None", true, CardInfoStat.SimpleAmount.notAssigned),
        };
    }

    /// <summary>
    /// Single-copy card whose once-per-point behaviour lives in the LastBreath component.
    /// </summary>
    public class LastBreathCard : VeryBalancedCard {
        public override void SetupCard(CardInfo cardInfo, Gun gun, ApplyCardStats cardStats, CharacterStatModifiers statModifiers) {
            cardInfo.allowMultiple = false;
        }

        public override void OnAddCard(Player player,
                                       Gun gun,
                                       GunAmmo gunAmmo,
                                       CharacterData data,
                                       HealthHandler health,
                                       Gravity gravity,
                                       Block block,
                                       CharacterStatModifiers characterStats) {
            base.OnAddCard(player, gun, gunAmmo, data, health, gravity, block, characterStats);
            // Ensured once when the card is added; nothing in this class resets it between points.
            LastBreath.Ensure(player);
        }

        protected override string GetTitle() => "The Last Breath";
        protected override string GetDescription() => "Once per point, dropping to 20% health heals you to full. For 5 seconds you take no damage, deal double damage, and attack and reload twice as fast. Then you die.";
        protected override CardInfo.Rarity GetRarity() => CardInfo.Rarity.Rare;
        protected override CardThemeColor.CardThemeColorType GetTheme() => CardThemeColor.CardThemeColorType.EvilPurple;
        protected override CardInfoStat[] GetStats() => NoStats;
    }

    /// <summary>
    /// Stackable movement card; both values are multipliers above 1 and both lines are flagged as
    /// gains.
    /// </summary>
    public class LegDayCard : VeryBalancedCard {
        public override void SetupCard(CardInfo cardInfo, Gun gun, ApplyCardStats cardStats, CharacterStatModifiers statModifiers) {
            cardInfo.allowMultiple = true;
            // 1.5 is +50% jump height and 1.25 is +25% movement speed.
            statModifiers.jump = 1.5f;
            statModifiers.movementSpeed = 1.25f;
        }

        protected override string GetTitle() => "Leg Day";
        protected override string GetDescription() => "";
        protected override CardInfo.Rarity GetRarity() => CardInfo.Rarity.Common;
        protected override CardThemeColor.CardThemeColorType GetTheme() => CardThemeColor.CardThemeColorType.PoisonGreen;
        protected override CardInfoStat[] GetStats() => new CardInfoStat[] {
            Stat("Jump height", "+50%", true, CardInfoStat.SimpleAmount.aLotOf),
            Stat("Movement speed", "+25%", true, CardInfoStat.SimpleAmount.Some),
        };
    }

    /// <summary>
    /// Single-copy card whose SetupCard sets no stats; its one stat line is text only.
    /// </summary>
    public class LegendaryArtifactCard : VeryBalancedCard {
        public override void SetupCard(CardInfo cardInfo, Gun gun, ApplyCardStats cardStats, CharacterStatModifiers statModifiers) {
            cardInfo.allowMultiple = false;
        }

        protected override string GetTitle() => "Legendary Artifact";
        protected override string GetDescription() => "";
        protected override CardInfo.Rarity GetRarity() => Legendary;
        protected override CardThemeColor.CardThemeColorType GetTheme() => CardThemeColor.CardThemeColorType.DefensiveBlue;
        protected override CardInfoStat[] GetStats() => new CardInfoStat[] {
            Stat("Damage taken", "-40%", true, CardInfoStat.SimpleAmount.aLotLower),
        };
    }

    /// <summary>
    /// Single-copy card with no stat changes and no stat lines.
    /// </summary>
    public class LoudCard : VeryBalancedCard {
        public override void SetupCard(CardInfo cardInfo, Gun gun, ApplyCardStats cardStats, CharacterStatModifiers statModifiers) {
            cardInfo.allowMultiple = false;
        }

        protected override string GetTitle() => "Loud";
        protected override string GetDescription() => "You can't be silenced.";
        protected override CardInfo.Rarity GetRarity() => CardInfo.Rarity.Uncommon;
        protected override CardThemeColor.CardThemeColorType GetTheme() => CardThemeColor.CardThemeColorType.FirepowerYellow;
        protected override CardInfoStat[] GetStats() => NoStats;
    }

    /// <summary>
    /// Stackable; its one stat line uses aHugeAmountOf, the largest amount used in this file.
    /// </summary>
    public class LowesWorkerCard : VeryBalancedCard {
        public override void SetupCard(CardInfo cardInfo, Gun gun, ApplyCardStats cardStats, CharacterStatModifiers statModifiers) {
            cardInfo.allowMultiple = true;
        }

        protected override string GetTitle() => "Lowe's Worker";
        protected override string GetDescription() => "";
        protected override CardInfo.Rarity GetRarity() => CardInfo.Rarity.Uncommon;
        protected override CardThemeColor.CardThemeColorType GetTheme() => CardThemeColor.CardThemeColorType.NatureBrown;
        protected override CardInfoStat[] GetStats() => new CardInfoStat[] {
            Stat("Damage to players below you", "+150%", true, CardInfoStat.SimpleAmount.aHugeAmountOf),
        };
    }

    /// <summary>
    /// Stackable; the stat line uses notAssigned because the reduction grows with each hit taken.
    /// </summary>
    public class MahoragaCard : VeryBalancedCard {
        public override void SetupCard(CardInfo cardInfo, Gun gun, ApplyCardStats cardStats, CharacterStatModifiers statModifiers) {
            cardInfo.allowMultiple = true;
        }

        public override void OnAddCard(Player player,
                                       Gun gun,
                                       GunAmmo gunAmmo,
                                       CharacterData data,
                                       HealthHandler health,
                                       Gravity gravity,
                                       Block block,
                                       CharacterStatModifiers characterStats) {
            base.OnAddCard(player, gun, gunAmmo, data, health, gravity, block, characterStats);
            // MahoragaAdaptation counts hits only once it is on the player, and nothing else adds it.
            if (player.GetComponent<MahoragaAdaptation>() == null) {
                // Later copies find the component already present and add nothing more, so the
                // adaptation is not duplicated by stacking.
                player.gameObject.AddComponent<MahoragaAdaptation>();
            }
        }

        protected override string GetTitle() => "Eight Handled Sword Divine General Mahoraga";
        protected override string GetDescription() => "Every hit you take adapts you to the next. Resets each point.";
        protected override CardInfo.Rarity GetRarity() => Legendary;
        protected override CardThemeColor.CardThemeColorType GetTheme() => CardThemeColor.CardThemeColorType.EvilPurple;
        protected override CardInfoStat[] GetStats() => new CardInfoStat[] {
            Stat("Damage taken", "-10% per hit taken", true, CardInfoStat.SimpleAmount.notAssigned),
        };
    }

    /// <summary>
    /// Stackable; the slower movement is flagged false as the cost of the extra health.
    /// </summary>
    public class McDonaldsCard : VeryBalancedCard {
        public override void SetupCard(CardInfo cardInfo, Gun gun, ApplyCardStats cardStats, CharacterStatModifiers statModifiers) {
            cardInfo.allowMultiple = true;
            // 1.5 is +50% health and 0.8 is -20% movement speed.
            statModifiers.health = 1.5f;
            statModifiers.movementSpeed = 0.8f;
        }

        protected override string GetTitle() => "McDonalds";
        protected override string GetDescription() => "";
        protected override CardInfo.Rarity GetRarity() => CardInfo.Rarity.Common;
        protected override CardThemeColor.CardThemeColorType GetTheme() => CardThemeColor.CardThemeColorType.FirepowerYellow;
        protected override CardInfoStat[] GetStats() => new CardInfoStat[] {
            Stat("Health", "+50%", true, CardInfoStat.SimpleAmount.aLotOf),
            Stat("Movement speed", "-20%", false, CardInfoStat.SimpleAmount.lower),
        };
    }

    /// <summary>
    /// Stackable card that exposes MultiplierAt for distance-based damage and sets no stats.
    /// </summary>
    public class MelsaliaHackSpecialCard : VeryBalancedCard {
        /// <summary>
        /// The distance at which the bonus reaches zero, matching the 8 units in the description.
        /// </summary>
        internal const float Range = 8f;

        public override void SetupCard(CardInfo cardInfo, Gun gun, ApplyCardStats cardStats, CharacterStatModifiers statModifiers) {
            cardInfo.allowMultiple = true;
        }

        // The per-copy damage factor: 2 at distance 0, 1.5 at 4 units, 1 from 8 units on.
        internal static float MultiplierAt(float distance) {
            // Clamp01 bounds the bonus to between 0 and 1, so the factor stays within 1 to 2. At 6
            // units it is 1 + (1 - 0.75) = 1.25, and any distance of 8 or more gives exactly 1.
            return 1f + Mathf.Clamp01(1f - distance / Range);
        }

        protected override string GetTitle() => "Melsalia Hack Special";
        protected override string GetDescription() => "Your damage is doubled point-blank, falling off to normal at 8 units.";
        protected override CardInfo.Rarity GetRarity() => CardInfo.Rarity.Rare;
        protected override CardThemeColor.CardThemeColorType GetTheme() => CardThemeColor.CardThemeColorType.DestructiveRed;
        protected override CardInfoStat[] GetStats() => NoStats;
    }

    /// <summary>
    /// Stackable card whose contact hit comes from the ContactDamage component.
    /// </summary>
    public class MtgPlayerCard : VeryBalancedCard {
        public override void SetupCard(CardInfo cardInfo, Gun gun, ApplyCardStats cardStats, CharacterStatModifiers statModifiers) {
            cardInfo.allowMultiple = true;
        }

        public override void OnAddCard(Player player,
                                       Gun gun,
                                       GunAmmo gunAmmo,
                                       CharacterData data,
                                       HealthHandler health,
                                       Gravity gravity,
                                       Block block,
                                       CharacterStatModifiers characterStats) {
            base.OnAddCard(player, gun, gunAmmo, data, health, gravity, block, characterStats);
            // Runs once per copy, so ContactDamage.Ensure is called again for each extra copy.
            ContactDamage.Ensure(player);
        }

        protected override string GetTitle() => "MTG Player";
        protected override string GetDescription() => "Touching an enemy hits them for 50% of your bullet damage, once per touch.";
        protected override CardInfo.Rarity GetRarity() => CardInfo.Rarity.Uncommon;
        protected override CardThemeColor.CardThemeColorType GetTheme() => CardThemeColor.CardThemeColorType.MagicPink;
        protected override CardInfoStat[] GetStats() => NoStats;
    }

    /// <summary>
    /// Single-copy card; the card names in its description must match the title strings of the Tree
    /// and Lorax cards in this file.
    /// </summary>
    public class OncelerCard : VeryBalancedCard {
        public override void SetupCard(CardInfo cardInfo, Gun gun, ApplyCardStats cardStats, CharacterStatModifiers statModifiers) {
            cardInfo.allowMultiple = false;
        }

        protected override string GetTitle() => "Onceler";
        protected override string GetDescription() => "Your hits kill players holding Tree, unless they also hold The Lorax.";
        protected override CardInfo.Rarity GetRarity() => CardInfo.Rarity.Uncommon;
        protected override CardThemeColor.CardThemeColorType GetTheme() => CardThemeColor.CardThemeColorType.NatureBrown;
        protected override CardInfoStat[] GetStats() => NoStats;
    }

    /// <summary>
    /// Stackable card; the description states the compounding cap and the reset, and the stat line
    /// states the per-hit rate.
    /// </summary>
    public class ParticleAcceleratorCard : VeryBalancedCard {
        public override void SetupCard(CardInfo cardInfo, Gun gun, ApplyCardStats cardStats, CharacterStatModifiers statModifiers) {
            cardInfo.allowMultiple = true;
        }

        public override void OnAddCard(Player player,
                                       Gun gun,
                                       GunAmmo gunAmmo,
                                       CharacterData data,
                                       HealthHandler health,
                                       Gravity gravity,
                                       Block block,
                                       CharacterStatModifiers characterStats) {
            base.OnAddCard(player, gun, gunAmmo, data, health, gravity, block, characterStats);
            // Called once per copy, so ParticleAccelerator.Ensure sees repeated calls when the
            // card stacks.
            ParticleAccelerator.Ensure(player);
        }

        protected override string GetTitle() => "Particle Accelerator";
        protected override string GetDescription() => "The bonus compounds up to x1000 and resets each point.";
        protected override CardInfo.Rarity GetRarity() => CardInfo.Rarity.Rare;
        protected override CardThemeColor.CardThemeColorType GetTheme() => CardThemeColor.CardThemeColorType.TechWhite;
        protected override CardInfoStat[] GetStats() => new CardInfoStat[] {
            Stat("Movement speed", "+50% per hit you land", true, CardInfoStat.SimpleAmount.notAssigned),
        };
    }

    /// <summary>
    /// Single-copy card: OnAddCard attaches PatienceHold, and IsLocked reads it.
    /// </summary>
    public class PatienceCard : VeryBalancedCard {
        public override void SetupCard(CardInfo cardInfo, Gun gun, ApplyCardStats cardStats, CharacterStatModifiers statModifiers) {
            cardInfo.allowMultiple = false;
        }

        public override void OnAddCard(Player player,
                                       Gun gun,
                                       GunAmmo gunAmmo,
                                       CharacterData data,
                                       HealthHandler health,
                                       Gravity gravity,
                                       Block block,
                                       CharacterStatModifiers characterStats) {
            base.OnAddCard(player, gun, gunAmmo, data, health, gravity, block, characterStats);
            PatienceHold.Ensure(player);
        }

        // Gun_Attack_Patch skips the attack while this is true.
        internal static bool IsLocked(Player player) {
            // A player without the card is never locked, even if a PatienceHold is still attached.
            if (!CardTools.HasCard(player, "Patience")) {
                return false;
            }

            PatienceHold hold = player.GetComponent<PatienceHold>();
            // A missing component counts as unlocked.
            return hold != null && hold.Locked;
        }

        protected override string GetTitle() => "Patience";
        protected override string GetDescription() => "You can't shoot for the first 3 seconds of each fight.";
        protected override CardInfo.Rarity GetRarity() => CardInfo.Rarity.Common;
        protected override CardThemeColor.CardThemeColorType GetTheme() => CardThemeColor.CardThemeColorType.ColdBlue;
        protected override CardInfoStat[] GetStats() => NoStats;
    }

    /// <summary>
    /// Stackable; the health multiplier of 2 comes with slower movement, which is flagged false.
    /// </summary>
    public class PatrickCard : VeryBalancedCard {
        public override void SetupCard(CardInfo cardInfo, Gun gun, ApplyCardStats cardStats, CharacterStatModifiers statModifiers) {
            cardInfo.allowMultiple = true;
            // 2 is +100% health and 0.75 is -25% movement speed.
            statModifiers.health = 2f;
            statModifiers.movementSpeed = 0.75f;
        }

        protected override string GetTitle() => "Patrick";
        protected override string GetDescription() => "";
        protected override CardInfo.Rarity GetRarity() => CardInfo.Rarity.Uncommon;
        protected override CardThemeColor.CardThemeColorType GetTheme() => CardThemeColor.CardThemeColorType.MagicPink;
        protected override CardInfoStat[] GetStats() => new CardInfoStat[] {
            Stat("Health", "+100%", true, CardInfoStat.SimpleAmount.aLotOf),
            Stat("Movement speed", "-25%", false, CardInfoStat.SimpleAmount.lower),
        };
    }

    /// <summary>
    /// Single-copy card; its static AimPoint is also used by the Daedalus Stormbow card, so both
    /// depend on Range.
    /// </summary>
    public class PortalGunCard : VeryBalancedCard {
        /// <summary>
        /// Distance along the aim, matching the 10 units in the description.
        /// </summary>
        internal const float Range = 10f;

        public override void SetupCard(CardInfo cardInfo, Gun gun, ApplyCardStats cardStats, CharacterStatModifiers statModifiers) {
            cardInfo.allowMultiple = false;
        }

        // Range units from the holder along their aim; the holder's own spot when they aim nowhere.
        internal static Vector2 AimPoint(CharacterData data) {
            // Prefers the physics body position when playerVel exists, and otherwise falls back to
            // the transform.
            Vector2 origin = data.playerVel != null ? (Vector2)data.playerVel.position : (Vector2)data.transform.position;
            Vector2 aim = data.aimDirection;
            // With no aim the point is the origin itself, not an offset of zero length.
            if (aim == Vector2.zero) {
                return origin;
            }

            // Origin (2, 1) aiming (3, 4) normalizes to (0.6, 0.8), giving (2 + 6, 1 + 8) = (8,
            // 9); only the aim's direction matters, not its length.
            return origin + aim.normalized * Range;
        }

        protected override string GetTitle() => "Portal Gun";
        protected override string GetDescription() => "Blocking teleports you 10 units in the direction you aim.";
        protected override CardInfo.Rarity GetRarity() => CardInfo.Rarity.Uncommon;
        protected override CardThemeColor.CardThemeColorType GetTheme() => CardThemeColor.CardThemeColorType.TechWhite;
        protected override CardInfoStat[] GetStats() => NoStats;
    }

    /// <summary>
    /// Stackable, so each copy adds one more respawn.
    /// </summary>
    public class PrestigeCard : VeryBalancedCard {
        public override void SetupCard(CardInfo cardInfo, Gun gun, ApplyCardStats cardStats, CharacterStatModifiers statModifiers) {
            cardInfo.allowMultiple = true;
            // Respawns are added, so this is one extra life.
            statModifiers.respawns = 1;
        }

        protected override string GetTitle() => "Prestige";
        protected override string GetDescription() => "";
        protected override CardInfo.Rarity GetRarity() => CardInfo.Rarity.Rare;
        protected override CardThemeColor.CardThemeColorType GetTheme() => CardThemeColor.CardThemeColorType.MagicPink;
        protected override CardInfoStat[] GetStats() => new CardInfoStat[] {
            Stat("Respawns", "+1", true, CardInfoStat.SimpleAmount.aLotOf),
        };
    }

    /// <summary>
    /// Single-copy card with no stat changes and no stat lines.
    /// </summary>
    public class ProjectileDysfunctionCard : VeryBalancedCard {
        public override void SetupCard(CardInfo cardInfo, Gun gun, ApplyCardStats cardStats, CharacterStatModifiers statModifiers) {
            cardInfo.allowMultiple = false;
        }

        protected override string GetTitle() => "Projectile Dysfunction";
        protected override string GetDescription() => "Your bullets wander as they fly.";
        protected override CardInfo.Rarity GetRarity() => CardInfo.Rarity.Common;
        protected override CardThemeColor.CardThemeColorType GetTheme() => CardThemeColor.CardThemeColorType.PoisonGreen;
        protected override CardInfoStat[] GetStats() => NoStats;
    }

    /// <summary>
    /// Stackable card with no stat changes; the description carries the speed-based rule.
    /// </summary>
    public class RailgunCard : VeryBalancedCard {
        public override void SetupCard(CardInfo cardInfo, Gun gun, ApplyCardStats cardStats, CharacterStatModifiers statModifiers) {
            cardInfo.allowMultiple = true;
        }

        protected override string GetTitle() => "Railgun";
        protected override string GetDescription() => "Your bullets deal extra damage equal to half their speed on impact.";
        protected override CardInfo.Rarity GetRarity() => CardInfo.Rarity.Rare;
        protected override CardThemeColor.CardThemeColorType GetTheme() => CardThemeColor.CardThemeColorType.TechWhite;
        protected override CardInfoStat[] GetStats() => NoStats;
    }

    /// <summary>
    /// Stackable card with no stat changes and no stat lines.
    /// </summary>
    public class RandomCritsCard : VeryBalancedCard {
        public override void SetupCard(CardInfo cardInfo, Gun gun, ApplyCardStats cardStats, CharacterStatModifiers statModifiers) {
            cardInfo.allowMultiple = true;
        }

        protected override string GetTitle() => "Random Crits";
        protected override string GetDescription() => "Each hit has a 2% chance to deal lethal damage.";
        protected override CardInfo.Rarity GetRarity() => CardInfo.Rarity.Uncommon;
        protected override CardThemeColor.CardThemeColorType GetTheme() => CardThemeColor.CardThemeColorType.FirepowerYellow;
        protected override CardInfoStat[] GetStats() => NoStats;
    }

    /// <summary>
    /// Single-copy card whose SetupCard sets no stats; the -20% is stat-line text only.
    /// </summary>
    public class RareArtifactCard : VeryBalancedCard {
        public override void SetupCard(CardInfo cardInfo, Gun gun, ApplyCardStats cardStats, CharacterStatModifiers statModifiers) {
            cardInfo.allowMultiple = false;
        }

        protected override string GetTitle() => "Rare Artifact";
        protected override string GetDescription() => "";
        protected override CardInfo.Rarity GetRarity() => CardInfo.Rarity.Rare;
        protected override CardThemeColor.CardThemeColorType GetTheme() => CardThemeColor.CardThemeColorType.DefensiveBlue;
        protected override CardInfoStat[] GetStats() => new CardInfoStat[] {
            Stat("Damage taken", "-20%", true, CardInfoStat.SimpleAmount.lower),
        };
    }

    /// <summary>
    /// Stackable card that adds the per-player PointTimer; the description and stat line state the
    /// rate and the reset.
    /// </summary>
    public class RevUpCard : VeryBalancedCard {
        public override void SetupCard(CardInfo cardInfo, Gun gun, ApplyCardStats cardStats, CharacterStatModifiers statModifiers) {
            cardInfo.allowMultiple = true;
        }

        public override void OnAddCard(Player player,
                                       Gun gun,
                                       GunAmmo gunAmmo,
                                       CharacterData data,
                                       HealthHandler health,
                                       Gravity gravity,
                                       Block block,
                                       CharacterStatModifiers characterStats) {
            base.OnAddCard(player, gun, gunAmmo, data, health, gravity, block, characterStats);
            // Called once per copy, so PointTimer.EnsureOn is reached again for each extra copy.
            PointTimer.EnsureOn(player);
        }

        protected override string GetTitle() => "Rev Up";
        protected override string GetDescription() => "The bonus resets each point.";
        protected override CardInfo.Rarity GetRarity() => CardInfo.Rarity.Rare;
        protected override CardThemeColor.CardThemeColorType GetTheme() => CardThemeColor.CardThemeColorType.FirepowerYellow;
        protected override CardInfoStat[] GetStats() => new CardInfoStat[] {
            Stat("Attack speed", "+5% per second", true, CardInfoStat.SimpleAmount.notAssigned),
        };
    }

    /// <summary>
    /// Stackable; the stat line uses notAssigned because the bonus depends on the holder's health
    /// rather than a fixed amount.
    /// </summary>
    public class RonaldMcDonaldCard : VeryBalancedCard {
        public override void SetupCard(CardInfo cardInfo, Gun gun, ApplyCardStats cardStats, CharacterStatModifiers statModifiers) {
            cardInfo.allowMultiple = true;
        }

        protected override string GetTitle() => "Ronald McDonald";
        protected override string GetDescription() => "";
        protected override CardInfo.Rarity GetRarity() => CardInfo.Rarity.Uncommon;
        protected override CardThemeColor.CardThemeColorType GetTheme() => CardThemeColor.CardThemeColorType.FirepowerYellow;
        protected override CardInfoStat[] GetStats() => new CardInfoStat[] {
            Stat("Bullet damage", "+25% of your health", true, CardInfoStat.SimpleAmount.notAssigned),
        };
    }

    /// <summary>
    /// Single-copy card with no stat changes; the launch factor appears in the Claude's Choice
    /// card's LaunchMultiplier.
    /// </summary>
    public class ShulkerCard : VeryBalancedCard {
        public override void SetupCard(CardInfo cardInfo, Gun gun, ApplyCardStats cardStats, CharacterStatModifiers statModifiers) {
            cardInfo.allowMultiple = false;
        }

        protected override string GetTitle() => "Shulker";
        protected override string GetDescription() => "Players you hit are launched upward.";
        protected override CardInfo.Rarity GetRarity() => CardInfo.Rarity.Uncommon;
        protected override CardThemeColor.CardThemeColorType GetTheme() => CardThemeColor.CardThemeColorType.EvilPurple;
        protected override CardInfoStat[] GetStats() => NoStats;
    }

    /// <summary>
    /// Stackable, so each copy multiplies reload time by 0.3 again.
    /// </summary>
    public class SuperQuickReloadCard : VeryBalancedCard {
        public override void SetupCard(CardInfo cardInfo, Gun gun, ApplyCardStats cardStats, CharacterStatModifiers statModifiers) {
            cardInfo.allowMultiple = true;
            // Reload time is a multiplier, so 0.3 is the -70% on the stat line.
            gun.reloadTime = 0.3f;
        }

        protected override string GetTitle() => "Super Quick Reload";
        protected override string GetDescription() => "";
        protected override CardInfo.Rarity GetRarity() => CardInfo.Rarity.Uncommon;
        protected override CardThemeColor.CardThemeColorType GetTheme() => CardThemeColor.CardThemeColorType.TechWhite;
        protected override CardInfoStat[] GetStats() => new CardInfoStat[] {
            Stat("Reload time", "-70%", true, CardInfoStat.SimpleAmount.aLotLower),
        };
    }

    /// <summary>
    /// Stackable; the added projectiles and the halved damage both apply again with each copy.
    /// </summary>
    public class SuperShotgunCard : VeryBalancedCard {
        public override void SetupCard(CardInfo cardInfo, Gun gun, ApplyCardStats cardStats, CharacterStatModifiers statModifiers) {
            cardInfo.allowMultiple = true;
            // Projectiles are added, so this fires 4 more bullets per shot. 0.5 is -50% damage.
            gun.numberOfProjectiles = 4;
            gun.damage = 0.5f;
        }

        protected override string GetTitle() => "Super Shotgun";
        protected override string GetDescription() => "";
        protected override CardInfo.Rarity GetRarity() => CardInfo.Rarity.Uncommon;
        protected override CardThemeColor.CardThemeColorType GetTheme() => CardThemeColor.CardThemeColorType.DestructiveRed;
        protected override CardInfoStat[] GetStats() => new CardInfoStat[] {
            Stat("Bullets", "+4", true, CardInfoStat.SimpleAmount.aLotOf),
            Stat("Damage", "-50%", false, CardInfoStat.SimpleAmount.aLotLower),
        };
    }

    /// <summary>
    /// Stackable; the slower attack is flagged false as the cost of the doubled damage.
    /// </summary>
    public class SwordCard : VeryBalancedCard {
        public override void SetupCard(CardInfo cardInfo, Gun gun, ApplyCardStats cardStats, CharacterStatModifiers statModifiers) {
            cardInfo.allowMultiple = true;
            // 2 is +100% damage. attackSpeed is a delay multiplier, so 2 halves the shots, the -50%
            // shown.
            gun.damage = 2f;
            gun.attackSpeed = 2f;
        }

        protected override string GetTitle() => "Sword";
        protected override string GetDescription() => "";
        protected override CardInfo.Rarity GetRarity() => CardInfo.Rarity.Uncommon;
        protected override CardThemeColor.CardThemeColorType GetTheme() => CardThemeColor.CardThemeColorType.DestructiveRed;
        protected override CardInfoStat[] GetStats() => new CardInfoStat[] {
            Stat("Damage", "+100%", true, CardInfoStat.SimpleAmount.aLotOf),
            Stat("Attack speed", "-50%", false, CardInfoStat.SimpleAmount.aLotLower),
        };
    }

    /// <summary>
    /// Stackable, with each copy adding another 5 health per second.
    /// </summary>
    public class TheIslandCard : VeryBalancedCard {
        public override void SetupCard(CardInfo cardInfo, Gun gun, ApplyCardStats cardStats, CharacterStatModifiers statModifiers) {
            cardInfo.allowMultiple = true;
            // Regen is added: 5 health per second.
            statModifiers.regen = 5f;
        }

        protected override string GetTitle() => "The Island";
        protected override string GetDescription() => "";
        protected override CardInfo.Rarity GetRarity() => CardInfo.Rarity.Uncommon;
        protected override CardThemeColor.CardThemeColorType GetTheme() => CardThemeColor.CardThemeColorType.NatureBrown;
        protected override CardInfoStat[] GetStats() => new CardInfoStat[] {
            Stat("Health regen", "+5/s", true, CardInfoStat.SimpleAmount.Some),
        };
    }

    /// <summary>
    /// Single-copy card with no setup of its own; the Onceler card's description names this card's
    /// title.
    /// </summary>
    public class TheLoraxCard : VeryBalancedCard {
        public override void SetupCard(CardInfo cardInfo, Gun gun, ApplyCardStats cardStats, CharacterStatModifiers statModifiers) {
            cardInfo.allowMultiple = false;
        }

        protected override string GetTitle() => "The Lorax";
        protected override string GetDescription() => "Onceler's hits can't kill you for holding Tree.";
        protected override CardInfo.Rarity GetRarity() => CardInfo.Rarity.Common;
        protected override CardThemeColor.CardThemeColorType GetTheme() => CardThemeColor.CardThemeColorType.NatureBrown;
        protected override CardInfoStat[] GetStats() => NoStats;
    }

    /// <summary>
    /// Stackable; the damage is a multiplier while the extra second of reload is added per copy.
    /// </summary>
    public class TitanKillerCard : VeryBalancedCard {
        public override void SetupCard(CardInfo cardInfo, Gun gun, ApplyCardStats cardStats, CharacterStatModifiers statModifiers) {
            cardInfo.allowMultiple = true;
            // 2 is +100% damage, and reloadTimeAdd adds 1 second to the reload.
            gun.damage = 2f;
            gun.reloadTimeAdd = 1f;
        }

        protected override string GetTitle() => "Titan Killer";
        protected override string GetDescription() => "";
        protected override CardInfo.Rarity GetRarity() => CardInfo.Rarity.Uncommon;
        protected override CardThemeColor.CardThemeColorType GetTheme() => CardThemeColor.CardThemeColorType.DestructiveRed;
        protected override CardInfoStat[] GetStats() => new CardInfoStat[] {
            Stat("Damage", "+100%", true, CardInfoStat.SimpleAmount.aLotOf),
            Stat("Reload time", "+1s", false, CardInfoStat.SimpleAmount.Some),
        };
    }

    /// <summary>
    /// Single-copy card that grants high-rarity picks through HighRarityPicks when it is first
    /// added.
    /// </summary>
    public class TouchTheWallCard : VeryBalancedCard {
        public override void SetupCard(CardInfo cardInfo, Gun gun, ApplyCardStats cardStats, CharacterStatModifiers statModifiers) {
            cardInfo.allowMultiple = false;
        }

        public override void OnAddCard(Player player,
                                       Gun gun,
                                       GunAmmo gunAmmo,
                                       CharacterData data,
                                       HealthHandler health,
                                       Gravity gravity,
                                       Block block,
                                       CharacterStatModifiers characterStats) {
            base.OnAddCard(player, gun, gunAmmo, data, health, gravity, block, characterStats);

            // Reassignment re-adds the card; granting again would refill the picks.
            if (IsBeingReassigned(player)) {
                return;
            }

            // EnsureOn supplies the player's HighRarityPicks, and Grant then hands out the picks
            // described.
            HighRarityPicks.EnsureOn(player).Grant();
        }

        protected override string GetTitle() => "Touch the Wall";
        protected override string GetDescription() => "Your next 3 picks only offer cards from the rarest tier you can take.";
        protected override CardInfo.Rarity GetRarity() => CardInfo.Rarity.Uncommon;
        protected override CardThemeColor.CardThemeColorType GetTheme() => CardThemeColor.CardThemeColorType.MagicPink;
        protected override CardInfoStat[] GetStats() => NoStats;
    }

    /// <summary>
    /// Single-copy card: OnAddCard attaches TreeAnchor, and IsRooted tells callers when the holder
    /// counts as rooted.
    /// </summary>
    public class TreeCard : VeryBalancedCard {
        public override void SetupCard(CardInfo cardInfo, Gun gun, ApplyCardStats cardStats, CharacterStatModifiers statModifiers) {
            cardInfo.allowMultiple = false;
        }

        public override void OnAddCard(Player player,
                                       Gun gun,
                                       GunAmmo gunAmmo,
                                       CharacterData data,
                                       HealthHandler health,
                                       Gravity gravity,
                                       Block block,
                                       CharacterStatModifiers characterStats) {
            base.OnAddCard(player, gun, gunAmmo, data, health, gravity, block, characterStats);
            // Ensured when the card is added; IsRooted does not itself check for the component.
            TreeAnchor.Ensure(player);
        }

        // A holder is rooted for as long as they fight.
        internal static bool IsRooted(Player player) {
            return CardTools.HasCard(player, "Tree") && CardTools.IsFighting(player);
        }

        protected override string GetTitle() => "Tree";
        protected override string GetDescription() => "While you fight, you can't jump, you barely move, and once you touch the ground you stay on that spot.";
        protected override CardInfo.Rarity GetRarity() => CardInfo.Rarity.Common;
        protected override CardThemeColor.CardThemeColorType GetTheme() => CardThemeColor.CardThemeColorType.NatureBrown;
        protected override CardInfoStat[] GetStats() => NoStats;
    }

    /// <summary>
    /// Stackable; both values are multipliers above 1 and both lines are flagged as gains.
    /// </summary>
    public class TrueHusserCard : VeryBalancedCard {
        public override void SetupCard(CardInfo cardInfo, Gun gun, ApplyCardStats cardStats, CharacterStatModifiers statModifiers) {
            cardInfo.allowMultiple = true;
            // 1.5 is +50% movement speed and 1.25 is +25% damage.
            statModifiers.movementSpeed = 1.5f;
            gun.damage = 1.25f;
        }

        protected override string GetTitle() => "True Husser";
        protected override string GetDescription() => "";
        protected override CardInfo.Rarity GetRarity() => CardInfo.Rarity.Uncommon;
        protected override CardThemeColor.CardThemeColorType GetTheme() => CardThemeColor.CardThemeColorType.FirepowerYellow;
        protected override CardInfoStat[] GetStats() => new CardInfoStat[] {
            Stat("Movement speed", "+50%", true, CardInfoStat.SimpleAmount.aLotOf),
            Stat("Damage", "+25%", true, CardInfoStat.SimpleAmount.Some),
        };
    }

    /// <summary>
    /// Single-copy card with no stat changes and no stat lines.
    /// </summary>
    public class TrueJohnPorkCard : VeryBalancedCard {
        public override void SetupCard(CardInfo cardInfo, Gun gun, ApplyCardStats cardStats, CharacterStatModifiers statModifiers) {
            cardInfo.allowMultiple = false;
        }

        protected override string GetTitle() => "True John Pork";
        protected override string GetDescription() => "Your bullets go through blocks.";
        protected override CardInfo.Rarity GetRarity() => CardInfo.Rarity.Rare;
        protected override CardThemeColor.CardThemeColorType GetTheme() => CardThemeColor.CardThemeColorType.EvilPurple;
        protected override CardInfoStat[] GetStats() => NoStats;
    }

    /// <summary>
    /// Stackable; the lighter gravity is flagged true, as a gain.
    /// </summary>
    public class UpCard : VeryBalancedCard {
        public override void SetupCard(CardInfo cardInfo, Gun gun, ApplyCardStats cardStats, CharacterStatModifiers statModifiers) {
            cardInfo.allowMultiple = true;
            // 1.5 is +50% jump height and a gravity multiplier of 0.75 is -25%.
            statModifiers.jump = 1.5f;
            statModifiers.gravity = 0.75f;
        }

        protected override string GetTitle() => "Up";
        protected override string GetDescription() => "";
        protected override CardInfo.Rarity GetRarity() => CardInfo.Rarity.Common;
        protected override CardThemeColor.CardThemeColorType GetTheme() => CardThemeColor.CardThemeColorType.ColdBlue;
        protected override CardInfoStat[] GetStats() => new CardInfoStat[] {
            Stat("Jump height", "+50%", true, CardInfoStat.SimpleAmount.aLotOf),
            Stat("Gravity", "-25%", true, CardInfoStat.SimpleAmount.lower),
        };
    }

    /// <summary>
    /// Stackable; the faster movement comes with lower health, flagged false.
    /// </summary>
    public class WhippedCard : VeryBalancedCard {
        public override void SetupCard(CardInfo cardInfo, Gun gun, ApplyCardStats cardStats, CharacterStatModifiers statModifiers) {
            cardInfo.allowMultiple = true;
            // 1.3 is +30% movement speed and 0.8 is -20% health.
            statModifiers.movementSpeed = 1.3f;
            statModifiers.health = 0.8f;
        }

        protected override string GetTitle() => "Whipped";
        protected override string GetDescription() => "";
        protected override CardInfo.Rarity GetRarity() => CardInfo.Rarity.Common;
        protected override CardThemeColor.CardThemeColorType GetTheme() => CardThemeColor.CardThemeColorType.MagicPink;
        protected override CardInfoStat[] GetStats() => new CardInfoStat[] {
            Stat("Movement speed", "+30%", true, CardInfoStat.SimpleAmount.aLotOf),
            Stat("Health", "-20%", false, CardInfoStat.SimpleAmount.lower),
        };
    }

    /// <summary>
    /// A single-copy card whose effect lives in the static Guard, limited to once per point through
    /// the spent set.
    /// </summary>
    public class XanesWireManagementCard : VeryBalancedCard {
        /// <summary>
        /// playerIDs whose guard is spent this point. Cleared at every point start.
        /// </summary>
        private static readonly HashSet<int> spent = new HashSet<int>();

        public override void SetupCard(CardInfo cardInfo, Gun gun, ApplyCardStats cardStats, CharacterStatModifiers statModifiers) {
            cardInfo.allowMultiple = false;
        }

        // Called from the DoDamage prefix: the first hit of the point that would kill the holder
        // leaves them at 1 health instead. True when it cut the damage.
        internal static bool Guard(Player player, ref Vector2 damage) {
            // A null player or zero damage returns false without spending the guard.
            if (player == null || player.data == null || damage == Vector2.zero) {
                return false;
            }

            // The title string must equal GetTitle exactly, so holders are found by the card's
            // title and not by the class name.
            if (!CardTools.HasCard(player, "Quarovan's Wire Management") || spent.Contains(player.playerID)) {
                return false;
            }

            float health = player.data.health;
            // Damage equal to current health counts as lethal: 30 damage on 30 health is cut to
            // 29.
            if (damage.magnitude < health) {
                return false;
            }

            // The guard is marked spent before the damage is cut, so a second lethal hit in the
            // same point gets through.
            spent.Add(player.playerID);
            // 100 damage on 30 health becomes 29, keeping the hit's direction.
            damage = damage.normalized * Mathf.Max(0f, health - 1f);
            return true;
        }

        /// <summary>
        /// Clears every player's guard at once, so all holders are protected again afterwards.
        /// </summary>
        internal static void ResetGuards() {
            spent.Clear();
        }

        protected override string GetTitle() => "Quarovan's Wire Management";
        protected override string GetDescription() => "Once per point, a hit that would kill you leaves you at 1 health instead.";
        protected override CardInfo.Rarity GetRarity() => CardInfo.Rarity.Rare;
        protected override CardThemeColor.CardThemeColorType GetTheme() => CardThemeColor.CardThemeColorType.TechWhite;
        protected override CardInfoStat[] GetStats() => NoStats;
    }

    /// <summary>
    /// Stackable; the larger size is flagged false as the drawback next to the lighter gravity.
    /// </summary>
    public class ZepplinCard : VeryBalancedCard {
        public override void SetupCard(CardInfo cardInfo, Gun gun, ApplyCardStats cardStats, CharacterStatModifiers statModifiers) {
            cardInfo.allowMultiple = true;
            // A gravity multiplier of 0.5 is -50%, and 1.5 is +50% size.
            statModifiers.gravity = 0.5f;
            statModifiers.sizeMultiplier = 1.5f;
        }

        protected override string GetTitle() => "Zepplin";
        protected override string GetDescription() => "";
        protected override CardInfo.Rarity GetRarity() => CardInfo.Rarity.Uncommon;
        protected override CardThemeColor.CardThemeColorType GetTheme() => CardThemeColor.CardThemeColorType.ColdBlue;
        protected override CardInfoStat[] GetStats() => new CardInfoStat[] {
            Stat("Gravity", "-50%", true, CardInfoStat.SimpleAmount.aLotLower),
            Stat("Size", "+50%", false, CardInfoStat.SimpleAmount.aLotOf),
        };
    }
}
