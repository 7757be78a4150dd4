// Stand-in for the game's own part of a match (stand-in only, not the game): it sets up the world, makes
// players, and plays picks and points for the example and the tests.
using System.Collections.Generic;
using Photon.Pun;
using RarityLib.Utils;
using UnboundLib.GameModes;
using UnboundLib.Utils;
using UnityEngine;

public static class GameHost
{
    // The world's managers, the round prefab and the vanilla cards the mod asks for; once.
    public static void Setup(bool registerRarities = true)
    {
        if (PlayerManager.instance == null)
        {
            new GameObject("PlayerManager", typeof(PlayerManager));
            new GameObject("CardChoice", typeof(CardChoice));
            new GameObject("DevConsole", typeof(DevConsole));
            new GameObject("OutOfBoundsHandler", typeof(OutOfBoundsHandler));

            // Templates live under an inactive holder: they never run, and their copies start active.
            Transform templates = new GameObject("Templates").transform;
            templates.gameObject.SetActive(false);
            GameObject round = Template(templates, "Bullet_Base", typeof(MoveTransform), typeof(ProjectileHit), typeof(RayCastTrail), typeof(RemoveAfterSeconds));
            Template(round.transform, "Trail", typeof(TrailRenderer)).GetComponent<TrailRenderer>().time = 0.05f;
            PhotonNetwork.Prefabs["Bullet_Base"] = round;

            VanillaCard("Homing", CardInfo.Rarity.Common, null);
            VanillaCard("Explosive Bullet", CardInfo.Rarity.Uncommon, Effect(templates, "E_Explosion", 3f, 30f));
            VanillaCard("Toxic Cloud", CardInfo.Rarity.Uncommon, Effect(templates, "E_ToxicCloud", 4f, 20f));
        }
        if (registerRarities)
            RegisterRarities();
    }

    public static void RegisterRarities()
    {
        RarityUtils.AddRarity("Common", 1f);
        RarityUtils.AddRarity("Uncommon", 0.4f);
        RarityUtils.AddRarity("Rare", 0.1f);
        RarityUtils.AddRarity("Legendary", 0.025f);
    }

    // A player standing at position, with its gun on a child "Gun"; its view's owner is "Player id".
    public static Player CreatePlayer(Vector2 position, int teamID)
    {
        GameObject body = new GameObject("Player");
        body.SetActive(false);
        body.transform.position = position;
        foreach (System.Type type in new[] { typeof(Player), typeof(CharacterData), typeof(PhotonView), typeof(HealthHandler),
            typeof(WeaponHandler), typeof(PlayerMovement), typeof(PlayerVelocity), typeof(PlayerJump), typeof(Block),
            typeof(CharacterStatModifiers), typeof(Gravity), typeof(SilenceHandler), typeof(GeneralInput), typeof(Collider2D) })
            body.AddComponent(type);
        Template(body.transform, "Gun", typeof(Gun), typeof(GunAmmo));
        body.SetActive(true);

        Player player = body.GetComponent<Player>();
        player.teamID = teamID;
        body.name = "Player " + player.playerID;
        player.data.view.Owner.NickName = "Player " + player.playerID;
        player.data.stats.ResetStats();
        player.data.currentJumps = 1;
        player.data.isGrounded = true;
        PlayerManager.instance.players.Add(player);
        return player;
    }

    // One pick for the player: the offers are drawn, the player takes the first, and the pick ends.
    public static List<GameObject> Pick(Player picker, int offers = 5)
    {
        CardChoice choice = CardChoice.instance;
        List<GameObject> drawn = choice.Offer(picker.playerID, PickerType.Player, offers);
        if (drawn.Count > 0)
        {
            ModdingUtils.Utils.Cards.instance.AddCardsToPlayer(picker, new[] { drawn[0].GetComponent<CardInfo>() }, false,
                new[] { "" }, new float[1], new float[1], true);
        }
        choice.IsPicking = false;
        GameModeManager.TriggerHook("PickEnd");
        return drawn;
    }

    // The point's start: every player is back, alive, at full health and playing.
    public static void StartPoint()
    {
        GameModeManager.TriggerHook("PointStart");
        foreach (Player player in PlayerManager.instance.players)
        {
            player.gameObject.SetActive(true);
            player.data.dead = false;
            player.data.health = player.data.maxHealth;
            player.data.stats.remainingRespawns = player.data.stats.respawns;
            player.data.isPlaying = true;
        }
    }

    public static void EndPoint()
    {
        foreach (Player player in PlayerManager.instance.players)
            player.data.isPlaying = false;
    }

    public static void Chat(Player sender, string message)
    {
        DevConsole.instance.RPCA_SendChat(message, sender.data.view.ViewID);
    }

    // Removes every player. One frame runs so rounds and explosions still about find no one, and the
    // players are gone when it returns.
    public static void Reset()
    {
        if (PlayerManager.instance == null)
            return;
        foreach (Player player in PlayerManager.instance.players)
        {
            if (player != null)
            {
                player.gameObject.SetActive(false);
                Object.Destroy(player.gameObject);
            }
        }
        PlayerManager.instance.players.Clear();
        CardChoice.instance.IsPicking = false;
        Frames.Step();
    }

    // A child of parent made while the parent is inactive, so its components wake with the parent.
    private static GameObject Template(Transform parent, string name, params System.Type[] components)
    {
        GameObject child = new GameObject(name);
        child.transform.SetParent(parent, false);
        foreach (System.Type type in components)
            child.AddComponent(type);
        return child;
    }

    private static GameObject Effect(Transform templates, string name, float range, float damage)
    {
        GameObject effect = Template(templates, name, typeof(Explosion));
        Explosion explosion = effect.GetComponent<Explosion>();
        explosion.range = range;
        explosion.damage = damage;
        explosion.auto = true;
        return effect;
    }

    private static void VanillaCard(string title, CardInfo.Rarity rarity, GameObject effect)
    {
        GameObject card = new GameObject(title, typeof(CardInfo), typeof(Gun), typeof(CharacterStatModifiers), typeof(Block), typeof(ApplyCardStats));
        Object.DontDestroyOnLoad(card);
        CardInfo info = card.GetComponent<CardInfo>();
        info.cardName = title;
        info.cardDescription = "";
        info.rarity = rarity;
        info.cardStats = new CardInfoStat[0];
        info.allowMultiple = true;
        info.modName = "Vanilla";
        if (effect != null)
            card.GetComponent<Gun>().objectsToSpawn = new[] { new ObjectsToSpawn { effect = effect } };
        CardManager.Register(info);
    }
}
