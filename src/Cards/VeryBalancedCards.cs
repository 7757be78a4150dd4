/*
 * Defines the mod's cards, each a VeryBalancedCard subclass that sets its title, description,
 * rarity, theme and stat lines through overrides and mostly sets stat multipliers in SetupCard.
 * Several cards call a helper from OnAddCard after the base call, such as CigaretteBurn.Ensure,
 * IconOfSinRamp.Ensure, KilldozerContact.Ensure or PointTimer.EnsureOn. Drone Strike starts a
 * coroutine on the plugin instance that grants two more cards one frame later. Imbalance keeps
 * per-player choices in a static dictionary so they survive reassignment, and GJ exposes a static
 * damage multiplier. Some cards only set allowMultiple and hold internal constants.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ModdingUtils.Utils;
using UnityEngine;

namespace VeryBalancedRoundsMod.Cards {
    /// <summary>
    /// Grants extra cards by name when first picked; the card itself sets no stat values.
    /// </summary>
    public class DroneStrikeCard : VeryBalancedCard {
        /// <summary>
        /// Card titles looked up one by one with CardTools.FindCard; any title that finds nothing
        /// is logged and skipped, so renaming a granted card means editing this list.
        /// </summary>
        private static readonly string[] GrantedCards = new string[] {
            "Homing",
            "Explosive Bullet",
        };

        public override void SetupCard(CardInfo cardInfo,
                                       Gun gun,
                                       ApplyCardStats cardStats,
                                       CharacterStatModifiers statModifiers) {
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

            // Reassignment re-runs OnAddCard for cards the player already holds, and returning
            // here keeps the grant from being queued again each time.
            if (IsBeingReassigned(player)) {
                return;
            }

            // The coroutine needs a MonoBehaviour to run on, so without the plugin instance
            // nothing is granted.
            if (VeryBalancedPlugin.Instance == null) {
                return;
            }

            VeryBalancedPlugin.Instance.StartCoroutine(GrantCards(player));
        }

        /// <summary>
        /// Runs as a coroutine started from OnAddCard, so every check below happens a frame after
        /// the pick, against the player's state at that point.
        /// </summary>
        private static IEnumerator GrantCards(Player player) {
            // one frame so the card being added finishes first
            yield return null;

            // The player may be gone by the time the frame has passed, so both the player and its
            // data are checked before use.
            if (player == null || player.data == null) {
                yield break;
            }

            // if they dropped it the same frame, stop here
            if (!CardTools.HasCard(player, "Drone Strike")) {
                yield break;
            }

            // Only cards that were found are collected, so cards.Count can be anywhere from zero
            // up to the length of GrantedCards.
            List<CardInfo> cards = new List<CardInfo>();
            for (int i = 0; i < GrantedCards.Length; i++) {
                CardInfo card = CardTools.FindCard(GrantedCards[i]);
                if (card != null) {
                    cards.Add(card);
                } else {
                    Debug.LogWarning("[VeryBalancedRoundsMod] Drone Strike could not find the card "
                        + GrantedCards[i]);
                }
            }

            // With nothing found there is nothing to add, and the call below is never made with
            // empty arrays.
            if (cards.Count == 0) {
                yield break;
            }

            // All arrays handed to AddCardsToPlayer are sized to the cards actually found, so with
            // one card missing each array has length one.
            int count = cards.Count;
            string[] codes = new string[count];
            for (int i = 0; i < count; i++) {
                // Fills every slot with an entry instead of leaving the array elements null.
                codes[i] = string.Empty;
            }

            ModdingUtils.Utils.Cards.instance.AddCardsToPlayer(player,
                cards.ToArray(),
                false,
                codes,
                new float[count],
                new float[count],
                true);
        }

        /// <summary>
        /// The title is also the name the coroutine checks with CardTools.HasCard, so the two
        /// strings have to stay equal.
        /// </summary>
        protected override string GetTitle() => "Drone Strike";
        protected override string GetDescription() => "You can jump in midair. When picked, you also get Homing and Explosive Bullet.";
        protected override CardInfo.Rarity GetRarity() => CardInfo.Rarity.Rare;
        protected override CardThemeColor.CardThemeColorType GetTheme() => CardThemeColor.CardThemeColorType.TechWhite;
        protected override CardInfoStat[] GetStats() => NoStats;
    }

    /// <summary>
    /// Raises damage in SetupCard and passes the player to CigaretteBurn.Ensure on pick; the health
    /// drain and cloud healing from the description are not set in this class.
    /// </summary>
    public class FiveHundredCigarettesCard : VeryBalancedCard {
        public override void SetupCard(CardInfo cardInfo, Gun gun, ApplyCardStats cardStats, CharacterStatModifiers statModifiers) {
            cardInfo.allowMultiple = true;
            // A multiplier of 2.5 is the +150% shown in the stat line.
            gun.damage = 2.5f;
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
            // Runs after the base call on every pick, and the card allows multiple copies, so it
            // can run several times for one player.
            CigaretteBurn.Ensure(player);
        }

        protected override string GetTitle() => "500 Cigarettes";
        protected override string GetDescription() => "Toxic clouds heal you instead of hurting you. You lose 5% of your max health per second.";
        protected override CardInfo.Rarity GetRarity() => CardInfo.Rarity.Rare;
        protected override CardThemeColor.CardThemeColorType GetTheme() => CardThemeColor.CardThemeColorType.PoisonGreen;
        protected override CardInfoStat[] GetStats() => new CardInfoStat[] {
            Stat("Damage", "+150%", true, CardInfoStat.SimpleAmount.aHugeAmountOf),
        };
    }

    /// <summary>
    /// Changes no stats; it only carries two internal constants that nothing in this class reads.
    /// </summary>
    public class FlavorfulGarlicCard : VeryBalancedCard {
        internal const float Radius = 5.5f;
        internal const float MaxTurnRate = 900f;

        public override void SetupCard(CardInfo cardInfo, Gun gun, ApplyCardStats cardStats, CharacterStatModifiers statModifiers) {
            // one per player, ever
            cardInfo.allowMultiple = false;
        }

        protected override string GetTitle() => "The Flavorful Garlic";
        protected override string GetDescription() => "yumby";
        protected override CardInfo.Rarity GetRarity() => CardInfo.Rarity.Uncommon;
        protected override CardThemeColor.CardThemeColorType GetTheme() => CardThemeColor.CardThemeColorType.NatureBrown;
        protected override CardInfoStat[] GetStats() => NoStats;
    }

    /// <summary>
    /// This SetupCard overload also takes the Block, which it needs for the cooldown multiplier.
    /// </summary>
    public class FraudCard : VeryBalancedCard {
        public override void SetupCard(CardInfo cardInfo, Gun gun, ApplyCardStats cardStats, CharacterStatModifiers statModifiers, Block block) {
            cardInfo.allowMultiple = true;
            // 0.7 matches the -30% size line and 0.5 the -50% block cooldown line.
            statModifiers.sizeMultiplier = 0.7f;
            block.cdMultiplier = 0.5f;
        }

        protected override string GetTitle() => "Fraud";
        protected override string GetDescription() => "";
        protected override CardInfo.Rarity GetRarity() => CardInfo.Rarity.Uncommon;
        protected override CardThemeColor.CardThemeColorType GetTheme() => CardThemeColor.CardThemeColorType.DefensiveBlue;
        protected override CardInfoStat[] GetStats() => new CardInfoStat[] {
            Stat("Block cooldown", "-50%", true, CardInfoStat.SimpleAmount.aLotLower),
            Stat("Size", "-30%", true, CardInfoStat.SimpleAmount.smaller),
        };
    }

    /// <summary>
    /// Adds nothing in SetupCard besides allowing copies; its effect is the overridden Luck value
    /// of 0.27, shown as +27%.
    /// </summary>
    public class GamblerCard : VeryBalancedCard {
        internal override float Luck => 0.27f;

        public override void SetupCard(CardInfo cardInfo, Gun gun, ApplyCardStats cardStats, CharacterStatModifiers statModifiers) {
            cardInfo.allowMultiple = true;
        }

        protected override string GetTitle() => "Gambler";
        protected override string GetDescription() => "";
        protected override CardInfo.Rarity GetRarity() => CardInfo.Rarity.Rare;
        protected override CardThemeColor.CardThemeColorType GetTheme() => CardThemeColor.CardThemeColorType.MagicPink;
        protected override CardInfoStat[] GetStats() => new CardInfoStat[] {
            Stat("Luck", "+27%", true, CardInfoStat.SimpleAmount.aLotOf),
        };
    }

    public class GetOutOfMySwampCard : VeryBalancedCard {
        public override void SetupCard(CardInfo cardInfo, Gun gun, ApplyCardStats cardStats, CharacterStatModifiers statModifiers) {
            cardInfo.allowMultiple = true;
            // A knockback multiplier of 2 is the +100% shown in the stat line.
            gun.knockback = 2f;
        }

        protected override string GetTitle() => "Get Out of My Swamp";
        protected override string GetDescription() => "";
        protected override CardInfo.Rarity GetRarity() => CardInfo.Rarity.Uncommon;
        protected override CardThemeColor.CardThemeColorType GetTheme() => CardThemeColor.CardThemeColorType.NatureBrown;
        protected override CardInfoStat[] GetStats() => new CardInfoStat[] {
            Stat("Knockback", "+100%", true, CardInfoStat.SimpleAmount.aLotOf),
        };
    }

    public class GigaDrumMagCard : VeryBalancedCard {
        public override void SetupCard(CardInfo cardInfo, Gun gun, ApplyCardStats cardStats, CharacterStatModifiers statModifiers) {
            cardInfo.allowMultiple = false;
            // Ammo is a flat +100 and reloadTime a multiplier of 20, matching the +100 and x20
            // lines.
            gun.ammo = 100;
            gun.reloadTime = 20f;
        }

        protected override string GetTitle() => "Giga Drum Mag";
        protected override string GetDescription() => "";
        protected override CardInfo.Rarity GetRarity() => CardInfo.Rarity.Rare;
        protected override CardThemeColor.CardThemeColorType GetTheme() => CardThemeColor.CardThemeColorType.TechWhite;
        protected override CardInfoStat[] GetStats() => new CardInfoStat[] {
            Stat("Ammo", "+100", true, CardInfoStat.SimpleAmount.aHugeAmountOf),
            Stat("Reload time", "x20", false, CardInfoStat.SimpleAmount.aHugeAmountOf),
        };
    }

    /// <summary>
    /// Sets no stats itself; its effect comes from DamageMultiplier, which other code can call for
    /// any attacker.
    /// </summary>
    public class GJCard : VeryBalancedCard {
        /// <summary>
        /// Gravity value treated as 1 when scaling the player's gravity in DamageMultiplier.
        /// </summary>
        internal const float StartGravity = 1000f;

        public override void SetupCard(CardInfo cardInfo, Gun gun, ApplyCardStats cardStats, CharacterStatModifiers statModifiers) {
            cardInfo.allowMultiple = false;
        }

        // multiplies the attacker's damage by how strong their gravity and their bullets' gravity are
        internal static float DamageMultiplier(Player attacker) {
            // Returns 1 for a missing player or one without the card, so callers can multiply
            // damage by the result unconditionally.
            if (attacker == null || attacker.data == null) {
                return 1f;
            }

            if (!CardTools.HasCard(attacker, "GJ")) {
                return 1f;
            }

            Gravity gravity = attacker.GetComponent<Gravity>();
            // Example: a gravityForce of -2000 gives |−2000| / 1000 = 2; a player with no Gravity
            // component counts as 1.
            float playerGravity = gravity != null ? Mathf.Abs(gravity.gravityForce) / StartGravity : 1f;

            Gun gun = attacker.data.weaponHandler != null ? attacker.data.weaponHandler.gun : null;
            // Bullet gravity is used as it stands; a missing weapon handler or gun counts as 1.
            float bulletGravity = gun != null ? Mathf.Abs(gun.gravity) : 1f;

            // Averages the two, so player gravity 2 and bullet gravity 1 give (2 + 1) / 2 = 1.5,
            // and both at 0 give 0.
            float result = (playerGravity + bulletGravity) / 2f;
            // Falls back to 1 whenever the average is NaN or infinite.
            return float.IsNaN(result) || float.IsInfinity(result) ? 1f : result;
        }

        protected override string GetTitle() => "GJ";
        protected override string GetDescription() => "Your bullet damage scales with your gravity and bullet gravity.";
        protected override CardInfo.Rarity GetRarity() => Legendary;
        protected override CardThemeColor.CardThemeColorType GetTheme() => CardThemeColor.CardThemeColorType.EvilPurple;
        protected override CardInfoStat[] GetStats() => NoStats;
    }

    public class GlasserCannonCard : VeryBalancedCard {
        public override void SetupCard(CardInfo cardInfo, Gun gun, ApplyCardStats cardStats, CharacterStatModifiers statModifiers) {
            cardInfo.allowMultiple = false;
            // Damage 3 is the +200% line and health 0.25 the -75% line.
            gun.damage = 3f;
            statModifiers.health = 0.25f;
        }

        protected override string GetTitle() => "Glasser Cannon";
        protected override string GetDescription() => "";
        protected override CardInfo.Rarity GetRarity() => CardInfo.Rarity.Rare;
        protected override CardThemeColor.CardThemeColorType GetTheme() => CardThemeColor.CardThemeColorType.DestructiveRed;
        protected override CardInfoStat[] GetStats() => new CardInfoStat[] {
            Stat("Damage", "+200%", true, CardInfoStat.SimpleAmount.aHugeAmountOf),
            Stat("Health", "-75%", false, CardInfoStat.SimpleAmount.aLotLower),
        };
    }

    /// <summary>
    /// Sets no stats; it only holds the grace time also quoted in its description.
    /// </summary>
    public class GoBlueCard : VeryBalancedCard {
        internal const float GraceSeconds = 2.5f;

        public override void SetupCard(CardInfo cardInfo, Gun gun, ApplyCardStats cardStats, CharacterStatModifiers statModifiers) {
            cardInfo.allowMultiple = false;
        }

        protected override string GetTitle() => "Go Blue";
        protected override string GetDescription() => "When you die, you count as alive for 2.5 more seconds. If every other player dies in that time, you win the point.";
        protected override CardInfo.Rarity GetRarity() => CardInfo.Rarity.Uncommon;
        protected override CardThemeColor.CardThemeColorType GetTheme() => CardThemeColor.CardThemeColorType.ColdBlue;
        protected override CardInfoStat[] GetStats() => NoStats;
    }

    public class GremlinCard : VeryBalancedCard {
        public override void SetupCard(CardInfo cardInfo, Gun gun, ApplyCardStats cardStats, CharacterStatModifiers statModifiers) {
            cardInfo.allowMultiple = true;
            // 0.7 gives the -30% size line and 1.5 the +50% movement speed line.
            statModifiers.sizeMultiplier = 0.7f;
            statModifiers.movementSpeed = 1.5f;
        }

        protected override string GetTitle() => "Gremlin";
        protected override string GetDescription() => "";
        protected override CardInfo.Rarity GetRarity() => CardInfo.Rarity.Common;
        protected override CardThemeColor.CardThemeColorType GetTheme() => CardThemeColor.CardThemeColorType.PoisonGreen;
        protected override CardInfoStat[] GetStats() => new CardInfoStat[] {
            Stat("Movement speed", "+50%", true, CardInfoStat.SimpleAmount.aLotOf),
            Stat("Size", "-30%", true, CardInfoStat.SimpleAmount.smaller),
        };
    }

    public class HitscanCard : VeryBalancedCard {
        public override void SetupCard(CardInfo cardInfo, Gun gun, ApplyCardStats cardStats, CharacterStatModifiers statModifiers) {
            cardInfo.allowMultiple = true;
            // A bullet speed of 11 is the +1000% line; an attackSpeed of 1/0.6 reads as -40%
            // through its reciprocal, 1 / 1.6666666 = 0.6.
            gun.projectileSpeed = 11f;
            gun.attackSpeed = 1.6666666f;
        }

        protected override string GetTitle() => "Hitscan";
        protected override string GetDescription() => "What if his head just did that";
        protected override CardInfo.Rarity GetRarity() => CardInfo.Rarity.Rare;
        protected override CardThemeColor.CardThemeColorType GetTheme() => CardThemeColor.CardThemeColorType.TechWhite;
        protected override CardInfoStat[] GetStats() => new CardInfoStat[] {
            Stat("Bullet speed", "+1000%", true, CardInfoStat.SimpleAmount.aHugeAmountOf),
            Stat("Attack speed", "-40%", false, CardInfoStat.SimpleAmount.aLotLower),
        };
    }

    /// <summary>
    /// Sets all its gun values in SetupCard; it is one per player.
    /// </summary>
    public class HollowPurpleCard : VeryBalancedCard {
        private const float ExtraSize = 1.2f;

        public override void SetupCard(CardInfo cardInfo, Gun gun, ApplyCardStats cardStats, CharacterStatModifiers statModifiers) {
            cardInfo.allowMultiple = false;
            // Zero gravity matches the None bullet gravity line.
            gun.gravity = 0f;
            gun.ignoreWalls = true;
            gun.size = ExtraSize;
            gun.damage = 3f;
            // 0.2 matches the -80% bullet speed line, 1.6 the +60% attack cooldown line and a
            // reloadTimeAdd of 4 the +4s reload line.
            gun.projectileSpeed = 0.2f;
            gun.projectileColor = new Color(0.55f, 0.1f, 1f);
            gun.attackSpeed = 1.6f;
            gun.reloadTimeAdd = 4f;
        }

        protected override string GetTitle() => "Hollow Purple";
        protected override string GetDescription() => "Your bullets go through walls.";
        protected override CardInfo.Rarity GetRarity() => Legendary;
        protected override CardThemeColor.CardThemeColorType GetTheme() => CardThemeColor.CardThemeColorType.MagicPink;
        protected override CardInfoStat[] GetStats() => new CardInfoStat[] {
            Stat("Damage", "+200%", true, CardInfoStat.SimpleAmount.aHugeAmountOf),
            Stat("Bullet size", "x5", true, CardInfoStat.SimpleAmount.aHugeAmountOf),
            Stat("Bullet gravity", "None", true, CardInfoStat.SimpleAmount.notAssigned),
            Stat("Bullet speed", "-80%", false, CardInfoStat.SimpleAmount.aLotLower),
            Stat("Attack cooldown", "+60%", false, CardInfoStat.SimpleAmount.aLotOf),
            Stat("Reload time", "+4s", false, CardInfoStat.SimpleAmount.aLotOf),
        };
    }

    /// <summary>
    /// Sets no stats up front; on pick it passes the player to IconOfSinRamp.Ensure, after the base
    /// call.
    /// </summary>
    public class IconOfSinCard : VeryBalancedCard {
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
            IconOfSinRamp.Ensure(player);
        }

        protected override string GetTitle() => "Icon of Sin";
        protected override string GetDescription() => "The longer the icon of sin remains on earth, the stronger he will become.\nThe bonuses reset each point.";
        protected override CardInfo.Rarity GetRarity() => Legendary;
        protected override CardThemeColor.CardThemeColorType GetTheme() => CardThemeColor.CardThemeColorType.EvilPurple;
        protected override CardInfoStat[] GetStats() => new CardInfoStat[] {
            Stat("Damage", "+5% per second", true, CardInfoStat.SimpleAmount.notAssigned),
            Stat("Health", "+5% per second", true, CardInfoStat.SimpleAmount.notAssigned),
            Stat("Bullet speed", "+5% per second", true, CardInfoStat.SimpleAmount.notAssigned),
            Stat("Movement speed", "+5% per second", true, CardInfoStat.SimpleAmount.notAssigned),
            Stat("Reload time", "-5% per second", true, CardInfoStat.SimpleAmount.notAssigned),
            Stat("Attack cooldown", "-5% per second", true, CardInfoStat.SimpleAmount.notAssigned),
        };
    }

    /// <summary>
    /// Picks the player's strongest and weakest stat, each measured against the starting character,
    /// then doubles the first and halves the second through this card's own modifiers.
    /// </summary>
    public class ImbalanceCard : VeryBalancedCard {
        /// <summary>
        /// Applied as Factor to the best stat and 1 / Factor, so 0.5, to the worst.
        /// </summary>
        internal const float Factor = 2f;
        // your starting character
        private const float StartHealth = 100f;
        /// <summary>
        /// Base values that the Ratio method divides by or into, for shot delay, ammo and block
        /// cooldown.
        /// </summary>
        private const float StartShotDelay = 0.3f;
        private const float StartAmmo = 3f;
        private const float StartBlockCooldown = 4f;
        // two stats this close count as equal, decided by order
        private const float Tie = 0.0001f;

        /// <summary>
        /// The stats the card can pick from; Choose walks them in the order of the Stats array,
        /// which also settles ties.
        /// </summary>
        private enum PlayerStat {
            Health,
            Damage,
            AttackSpeed,
            ReloadSpeed,
            Ammo,
            MovementSpeed,
            JumpHeight,
            BlockCooldown,
            BulletSpeed,
        }

        private static readonly PlayerStat[] Stats = {
            PlayerStat.Health,
            PlayerStat.Damage,
            PlayerStat.AttackSpeed,
            PlayerStat.ReloadSpeed,
            PlayerStat.Ammo,
            PlayerStat.MovementSpeed,
            PlayerStat.JumpHeight,
            PlayerStat.BlockCooldown,
            PlayerStat.BulletSpeed,
        };

        /// <summary>
        /// Keyed by playerID, holding each player's best stat as Key and worst as Value; entries
        /// are stored and replaced but never removed in this class.
        /// </summary>
        private static readonly Dictionary<int, KeyValuePair<PlayerStat, PlayerStat>> chosen
            = new Dictionary<int, KeyValuePair<PlayerStat, PlayerStat>>();

        public override void SetupCard(CardInfo cardInfo,
                                       Gun gun,
                                       ApplyCardStats cardStats,
                                       CharacterStatModifiers statModifiers) {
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

            if (player == null) {
                return;
            }

            KeyValuePair<PlayerStat, PlayerStat> bestAndWorst;
            // keep your rolls across reassignment, otherwise swapping a gun rolls them again
            if (!IsBeingReassigned(player) || !chosen.TryGetValue(player.playerID, out bestAndWorst)) {
                // Choose reads the gun, ammo, data, block and stat components passed in here, not
                // the card's own modifier fields reset below.
                bestAndWorst = Choose(gun, gunAmmo, data, block, characterStats);
                chosen[player.playerID] = bestAndWorst;
                Debug.Log("[VeryBalancedRoundsMod] Imbalance for player " + player.playerID
                    + ": doubling " + bestAndWorst.Key + ", halving " + bestAndWorst.Value);
            }

            // everything back to plain first, otherwise other cards would decide the ratio
            statModifiers.health = 1f;
            statModifiers.movementSpeed = 1f;
            statModifiers.jump = 1f;
            this.gun.damage = 1f;
            this.gun.attackSpeed = 1f;
            this.gun.reloadTime = 1f;
            // Ammo is an added count, so its neutral value is 0 rather than 1.
            this.gun.ammo = 0;
            this.gun.projectileSpeed = 1f;
            this.block.cdMultiplier = 1f;

            // Doubles the best stat, then halves the worst with 0.5; Choose ensures the two
            // differ, so the second call never overwrites the first.
            Apply(bestAndWorst.Key, Factor, gunAmmo);
            Apply(bestAndWorst.Value, 1f / Factor, gunAmmo);
        }

        // best and worst compared against where they started, not as raw numbers
        private static KeyValuePair<PlayerStat, PlayerStat> Choose(Gun gun, GunAmmo gunAmmo, CharacterData data, Block block, CharacterStatModifiers stats) {
            // Starting best at the first stat and worst at the last keeps both defined before the
            // loop.
            PlayerStat best = Stats[0];
            PlayerStat worst = Stats[Stats.Length - 1];
            float bestRatio = float.MinValue;
            float worstRatio = float.MaxValue;

            // A stat replaces best only when it beats it by more than Tie, so a tie keeps the
            // earlier stat, while worst moves on any ratio within Tie of the lowest, so a tie
            // picks the later one; with every ratio at 1, best is Health and worst is BulletSpeed.
            for (int i = 0; i < Stats.Length; i++) {
                float ratio = Ratio(Stats[i], gun, gunAmmo, data, block, stats);

                if (ratio > bestRatio + Tie) {
                    bestRatio = ratio;
                    best = Stats[i];
                }

                if (ratio <= worstRatio + Tie) {
                    worstRatio = ratio;
                    worst = Stats[i];
                }
            }

            // never double and halve the same stat
            if (best == worst) {
                // Falls back to the last stat, or to the first when the best is already the last.
                worst = best == Stats[Stats.Length - 1] ? Stats[0] : Stats[Stats.Length - 1];
            }

            return new KeyValuePair<PlayerStat, PlayerStat>(best, worst);
        }

        // 1 means the stat is untouched, above 1 that it got stronger, below 1 that it got weaker
        // double a stat and it reads 2, halve one and it reads 0.5
        private static float Ratio(PlayerStat stat, Gun gun, GunAmmo gunAmmo, CharacterData data, Block block, CharacterStatModifiers stats) {
            switch (stat) {
                case PlayerStat.Health:
                    // Example: 150 max health reads 150 / 100 = 1.5.
                    return data == null ? 1f : data.maxHealth / StartHealth;
                case PlayerStat.Damage:
                    return gun == null ? 1f : gun.damage;
                case PlayerStat.AttackSpeed:
                    // attackSpeed is read as a shot delay, so 0.6 reads 0.3 / 0.6 = 0.5; the floor
                    // keeps a zero value from dividing by zero.
                    return gun == null ? 1f : StartShotDelay / Mathf.Max(gun.attackSpeed, 0.001f);
                case PlayerStat.ReloadSpeed:
                    if (gunAmmo == null) {
                        return 1f;
                    }

                    // Example: reloadTime 2, reloadTimeAdd 1 and multiplier 1 give 3 seconds,
                    // which reads 2 / 3 ≈ 0.67; the 0.01 floor keeps the division finite.
                    float reload = (gunAmmo.reloadTime + gunAmmo.reloadTimeAdd) * gunAmmo.reloadTimeMultiplier;
                    return gunAmmo.reloadTime / Mathf.Max(reload, 0.01f);
                case PlayerStat.Ammo:
                    // Six rounds reads 6 / 3 = 2.
                    return gunAmmo == null ? 1f : gunAmmo.maxAmmo / StartAmmo;
                case PlayerStat.MovementSpeed:
                    return stats == null ? 1f : stats.movementSpeed;
                case PlayerStat.JumpHeight:
                    return stats == null ? 1f : stats.jump;
                case PlayerStat.BlockCooldown:
                    if (block == null) {
                        return 1f;
                    }

                    float cooldown = (block.cooldown + block.cdAdd) * block.cdMultiplier;
                    // Example: cooldown 4 with cdMultiplier 0.5 gives 2 seconds, which reads 4 / 2
                    // = 2; the 0.05 floor keeps the division finite.
                    return StartBlockCooldown / Mathf.Max(cooldown, 0.05f);
                case PlayerStat.BulletSpeed:
                    return gun == null ? 1f : gun.projectileSpeed;
            }

            // Reached only by a value outside the listed cases, which then counts as unchanged.
            return 1f;
        }

        /// <summary>
        /// Writes one stat on this card's own members; a factor above 1 strengthens it and below 1
        /// weakens it, whichever way the field runs.
        /// </summary>
        private void Apply(PlayerStat stat, float factor, GunAmmo gunAmmo) {
            switch (stat) {
                case PlayerStat.Health:
                    statModifiers.health = factor;
                    break;
                case PlayerStat.Damage:
                    gun.damage = factor;
                    break;
                case PlayerStat.AttackSpeed:
                    // cooldown works the other way, less of it is faster
                    gun.attackSpeed = 1f / factor;
                    break;
                case PlayerStat.ReloadSpeed:
                    // Reload time and block cooldown also shrink as they improve, so doubling sets
                    // 0.5 and halving sets 2.
                    gun.reloadTime = 1f / factor;
                    break;
                case PlayerStat.BlockCooldown:
                    block.cdMultiplier = 1f / factor;
                    break;
                case PlayerStat.MovementSpeed:
                    statModifiers.movementSpeed = factor;
                    break;
                case PlayerStat.JumpHeight:
                    statModifiers.jump = factor;
                    break;
                case PlayerStat.BulletSpeed:
                    gun.projectileSpeed = factor;
                    break;
                case PlayerStat.Ammo:
                    // Ammo is added as a count, so the current maximum is needed to turn a factor
                    // into a difference; with no GunAmmo it uses 3.
                    int start = gunAmmo != null ? gunAmmo.maxAmmo : (int) StartAmmo;
                    // halving never leaves less than one round
                    int goal = factor > 1f ? Mathf.RoundToInt(start * factor) : Mathf.Max(1, Mathf.RoundToInt(start * factor));
                    gun.ammo = goal - start;
                    break;
            }
        }

        protected override string GetTitle() => "Imbalance";
        protected override string GetDescription() => "When picked, your best stat is doubled and your worst stat is halved, each measured against where it started.";
        protected override CardInfo.Rarity GetRarity() => CardInfo.Rarity.Rare;
        protected override CardThemeColor.CardThemeColorType GetTheme() => CardThemeColor.CardThemeColorType.EvilPurple;
        protected override CardInfoStat[] GetStats() => NoStats;
    }

    /// <summary>
    /// Stacks with copies allowed and sets no stats itself; on pick it passes the player to
    /// PointTimer.EnsureOn after the base call.
    /// </summary>
    public class InevitableCard : VeryBalancedCard {
        /// <summary>
        /// Growth rate per second, quoted as +5% per second in the stat line.
        /// </summary>
        internal const float GrowthPerSecond = 0.05f;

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
            PointTimer.EnsureOn(player);
        }

        protected override string GetTitle() => "Inevitable";
        protected override string GetDescription() => "The bonus resets each point.";
        protected override CardInfo.Rarity GetRarity() => CardInfo.Rarity.Rare;
        protected override CardThemeColor.CardThemeColorType GetTheme() => CardThemeColor.CardThemeColorType.DestructiveRed;
        protected override CardInfoStat[] GetStats() => new CardInfoStat[] {
            Stat("Damage", "+5% per second", true, CardInfoStat.SimpleAmount.notAssigned),
        };
    }

    /// <summary>
    /// Sets no stats; this class only keeps it to one per player.
    /// </summary>
    public class InfinityCard : VeryBalancedCard {
        public override void SetupCard(CardInfo cardInfo, Gun gun, ApplyCardStats cardStats, CharacterStatModifiers statModifiers) {
            cardInfo.allowMultiple = false;
        }

        protected override string GetTitle() => "Infinity";
        protected override string GetDescription() => "Enemy bullets that get close to you freeze in midair until you move away.";
        protected override CardInfo.Rarity GetRarity() => CardInfo.Rarity.Rare;
        protected override CardThemeColor.CardThemeColorType GetTheme() => CardThemeColor.CardThemeColorType.ColdBlue;
        protected override CardInfoStat[] GetStats() => NoStats;
    }

    /// <summary>
    /// Like Infinity, it only sets allowMultiple here; nothing in this class hides the bullets.
    /// </summary>
    public class InvisibleBulletsCard : VeryBalancedCard {
        public override void SetupCard(CardInfo cardInfo, Gun gun, ApplyCardStats cardStats, CharacterStatModifiers statModifiers) {
            cardInfo.allowMultiple = false;
        }

        protected override string GetTitle() => "Invisible Bullets";
        protected override string GetDescription() => "Your bullets are invisible.";
        protected override CardInfo.Rarity GetRarity() => CardInfo.Rarity.Uncommon;
        protected override CardThemeColor.CardThemeColorType GetTheme() => CardThemeColor.CardThemeColorType.TechWhite;
        protected override CardInfoStat[] GetStats() => NoStats;
    }

    /// <summary>
    /// Grants +25% movement speed in SetupCard and passes the player to KilldozerContact.Ensure on
    /// each pick.
    /// </summary>
    public class KilldozerCard : VeryBalancedCard {
        public override void SetupCard(CardInfo cardInfo, Gun gun, ApplyCardStats cardStats, CharacterStatModifiers statModifiers) {
            cardInfo.allowMultiple = true;
            statModifiers.movementSpeed = 1.25f;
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
            KilldozerContact.Ensure(player);
        }

        protected override string GetTitle() => "Killdozer";
        protected override string GetDescription() => "Running into a player damages them, based on how fast you're moving and your bullet damage.";
        protected override CardInfo.Rarity GetRarity() => Legendary;
        protected override CardThemeColor.CardThemeColorType GetTheme() => CardThemeColor.CardThemeColorType.NatureBrown;
        protected override CardInfoStat[] GetStats() => new CardInfoStat[] {
            Stat("Movement speed", "+25%", true, CardInfoStat.SimpleAmount.Some),
        };
    }

    /// <summary>
    /// Changes no stats; it holds three internal constants that nothing in this class reads, and
    /// allows one copy per player.
    /// </summary>
    public class KirkSpecialCard : VeryBalancedCard {
        internal const float Delay = 1f;
        internal const float DamageMultiplier = 2.5f;
        internal const float Range = 4f;

        public override void SetupCard(CardInfo cardInfo, Gun gun, ApplyCardStats cardStats, CharacterStatModifiers statModifiers) {
            // one per player, ever
            cardInfo.allowMultiple = false;
        }

        protected override string GetTitle() => "The Kirk Special";
        protected override string GetDescription() => "Bullets kirk hit players";
        protected override CardInfo.Rarity GetRarity() => CardInfo.Rarity.Rare;
        protected override CardThemeColor.CardThemeColorType GetTheme() => CardThemeColor.CardThemeColorType.DestructiveRed;
        protected override CardInfoStat[] GetStats() => NoStats;
    }
}
