// Stand-in for UnboundLib, the game's modding library: a small working replacement written from the mod's
// calls (card building and registration, game-mode hooks, credits, local RPCs). Not the library.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace UnboundLib
{
    /// <summary>
    /// Keeps credits, game-mode hooks and cards in static dictionaries. RPC invokes a static
    /// UnboundRPC method by reflection on this client, and TriggerHook runs every hook to its end
    /// at once. BuildCard makes a card object whose Gun, CharacterStatModifiers and Block carriers
    /// the CustomCard fills, and then its CardInfo joins CardManager and the draw pool.
    /// </summary>
    public static class Unbound
    {
        /// <summary>Credits as registered, keyed by mod name.</summary>
        public static readonly Dictionary<string, string[]> Credits = new Dictionary<string, string[]>();

        public static void RegisterCredits(string modName, string[] credits, string linkText, string link)
        {
            Credits[modName] = credits;
        }
    }

    public static class NetworkingManager
    {
        /// <summary>Calls the [UnboundRPC] static method by name; locally, one client is all clients.</summary>
        public static void RPC(Type targetType, string methodName, params object[] data)
        {
            MethodInfo method = targetType.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)
                .First(m => m.Name == methodName && m.GetCustomAttribute<UnboundLib.Networking.UnboundRPC>() != null);
            method.Invoke(null, data);
        }
    }
}

namespace UnboundLib.Networking
{
    [AttributeUsage(AttributeTargets.Method)]
    public class UnboundRPC : Attribute
    {
    }
}


namespace UnboundLib.GameModes
{
    public interface IGameModeHandler
    {
    }

    public static class GameModeManager
    {
        public static readonly Dictionary<string, List<Func<IGameModeHandler, IEnumerator>>> Hooks
            = new Dictionary<string, List<Func<IGameModeHandler, IEnumerator>>>();

        public static void AddHook(string key, Func<IGameModeHandler, IEnumerator> action)
        {
            if (!Hooks.TryGetValue(key, out var list))
                Hooks[key] = list = new List<Func<IGameModeHandler, IEnumerator>>();
            list.Add(action);
        }

        /// <summary>Runs every handler of the hook to its end, nested enumerators included.</summary>
        public static void TriggerHook(string key)
        {
            if (!Hooks.TryGetValue(key, out var list))
                return;
            foreach (var action in list.ToArray())
                Drain(action(null));
        }

        private static void Drain(IEnumerator routine)
        {
            while (routine != null && routine.MoveNext())
            {
                // Yielded values that are not enumerators, such as WaitForSeconds, are skipped, so
                // no hook waits here, unlike UnboundLib, where hooks run as Unity coroutines
                // across frames.
                if (routine.Current is IEnumerator inner)
                    Drain(inner);
            }
        }
    }
}

namespace UnboundLib.Utils
{
    public class Card
    {
        public CardInfo cardInfo;

        public Card(CardInfo cardInfo)
        {
            this.cardInfo = cardInfo;
        }
    }

    public static class CardManager
    {
        public static readonly Dictionary<string, Card> cards = new Dictionary<string, Card>();

        /// <summary>Adds a card to the registry and to the draw pool.</summary>
        public static void Register(CardInfo cardInfo)
        {
            cards[cardInfo.modName + "__" + cardInfo.cardName] = new Card(cardInfo);
            CardChoice choice = CardChoice.instance;
            if (choice != null)
                choice.cards = (choice.cards ?? new CardInfo[0]).Append(cardInfo).ToArray();
        }
    }
}

namespace UnboundLib.Cards
{
    public abstract class CustomCard : MonoBehaviour
    {
        public CardInfo cardInfo;
        public Gun gun;
        public ApplyCardStats cardStats;
        public CharacterStatModifiers statModifiers;
        public Block block;

        public virtual void SetupCard(CardInfo cardInfo, Gun gun, ApplyCardStats cardStats, CharacterStatModifiers statModifiers)
        {
        }

        public virtual void SetupCard(CardInfo cardInfo, Gun gun, ApplyCardStats cardStats, CharacterStatModifiers statModifiers, Block block)
        {
            SetupCard(cardInfo, gun, cardStats, statModifiers);
        }

        public virtual void OnAddCard(Player player, Gun gun, GunAmmo gunAmmo, CharacterData data, HealthHandler health,
            Gravity gravity, Block block, CharacterStatModifiers characterStats)
        {
        }

        protected abstract string GetTitle();
        protected abstract string GetDescription();
        protected abstract CardInfo.Rarity GetRarity();
        protected abstract CardThemeColor.CardThemeColorType GetTheme();
        protected abstract CardInfoStat[] GetStats();
        protected virtual GameObject GetCardArt() => null;
        protected virtual string GetModName() => "";

        /// <summary>
        /// Makes the card object with its stat carriers, lets the card set them up, fills its CardInfo and
        /// registers it in CardManager and the draw pool.
        /// </summary>
        public static void BuildCard<T>() where T : CustomCard
        {
            GameObject cardObject = new GameObject(typeof(T).Name,
                typeof(CardInfo), typeof(Gun), typeof(CharacterStatModifiers), typeof(Block), typeof(ApplyCardStats));
            UnityEngine.Object.DontDestroyOnLoad(cardObject);
            T card = cardObject.AddComponent<T>();
            card.cardInfo = cardObject.GetComponent<CardInfo>();
            card.gun = cardObject.GetComponent<Gun>();
            card.cardStats = cardObject.GetComponent<ApplyCardStats>();
            card.statModifiers = cardObject.GetComponent<CharacterStatModifiers>();
            card.block = cardObject.GetComponent<Block>();
            card.SetupCard(card.cardInfo, card.gun, card.cardStats, card.statModifiers, card.block);

            CardInfo info = card.cardInfo;
            info.cardName = card.GetTitle();
            cardObject.name = info.cardName;
            info.cardDescription = card.GetDescription();
            info.rarity = card.GetRarity();
            info.colorTheme = card.GetTheme();
            info.cardStats = card.GetStats();
            info.modName = card.GetModName();
            GameObject art = card.GetCardArt();
            if (art != null)
            {
                // The card holds a copy, so the template is never changed.
                info.cardArt = UnityEngine.Object.Instantiate(art);
                info.cardArt.transform.SetParent(cardObject.transform, false);
            }
            UnboundLib.Utils.CardManager.Register(info);
        }
    }
}
