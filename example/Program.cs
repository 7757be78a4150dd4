// The start: does the host's part (the game and BepInEx) and no more. It loads the mod as BepInEx does,
// prints the cards it built, then plays one point with the cards named on the command line.
using System;
using System.Linq;
using RarityLib.Utils;
using UnboundLib.Utils;
using UnityEngine;
using UnityEngine.UI;
using VeryBalancedRoundsMod;

/// <summary>
/// Stands in for the game and BepInEx as host. It sets up the engine, attaches the mod's plugin to
/// a manager object the way BepInEx would, then lists each built card with its rarity, art state
/// and stat lines. Given card titles on the command line, it gives those cards to player 0 and runs
/// one point in which both players shoot at each other every frame. Returns 1 for an unknown title
/// and 0 otherwise.
/// </summary>
internal static class Program
{
    private static int Main(string[] args)
    {
        GameHost.Setup();
        new GameObject("BepInEx_Manager").AddComponent<VeryBalancedPlugin>();
        // Waits through Frames.RunUntil until at least 78 of this mod's cards are registered, so
        // the listing below is not taken too early.
        Frames.RunUntil(() => ModCards().Length >= 78, 5f);

        CardInfo[] built = ModCards();
        Console.WriteLine($"{built.Length} cards built by {VeryBalancedPlugin.ModName}:");
        foreach (CardInfo card in built)
        {
            bool art = card.cardArt != null && card.cardArt.GetComponent<Image>().sprite != null;
            Console.WriteLine($"  {card.cardName} [{RarityUtils.GetRarityData(card.rarity).name}] art {(art ? "loaded" : "MISSING")}");
            foreach (CardInfoStat stat in card.cardStats)
                Console.WriteLine($"      {stat.stat} {stat.amount}");
        }
        if (args.Length == 0)
            return 0;

        Player first = GameHost.CreatePlayer(new Vector2(-6f, 0f), 0);
        Player second = GameHost.CreatePlayer(new Vector2(6f, 0f), 1);
        // Titles must match exactly, case included, and the first card with that title wins; an
        // unknown title leaves null in its slot.
        CardInfo[] picked = args.Select(title => built.FirstOrDefault(c => c.cardName == title)).ToArray();
        if (picked.Contains(null))
        {
            Console.WriteLine("No card with the title " + args[Array.IndexOf(picked, null)]);
            return 1;
        }
        // Every picked card goes to the first player only, and the three arrays are sized to
        // picked so each card has one entry.
        ModdingUtils.Utils.Cards.instance.AddCardsToPlayer(first, picked, false,
            picked.Select(c => "").ToArray(), new float[picked.Length], new float[picked.Length], true);
        Frames.Step();

        Console.WriteLine($"Player {first.playerID} holds {string.Join(", ", args)}; both fire at each other.");
        GameHost.StartPoint();
        Player[] both = { first, second };
        // Runs for at most 3000 frames and stops early once fewer than two teams are alive.
        for (int frame = 1; frame <= 3000 && PlayerManager.instance.TeamsAlive() >= 2; frame++)
        {
            for (int i = 0; i < 2; i++)
            {
                Player self = both[i];
                if (self.data.dead)
                    continue;
                // Only living players aim and fire, each straight at the other.
                self.data.aimDirection = (both[1 - i].transform.position - self.transform.position).normalized;
                self.data.weaponHandler.gun.Attack(1f);
            }
            Frames.Step();
            // Prints on every 50th frame and once more on the frame the point is decided.
            if (frame % 50 == 0 || PlayerManager.instance.TeamsAlive() < 2)
                Print(both);
        }
        int winner = PlayerManager.instance.GetLastTeamAlive();
        GameHost.EndPoint();
        // A negative team from GetLastTeamAlive is reported as no winner.
        Console.WriteLine(winner < 0 ? "No one won the point." : $"Team {winner} won the point.");
        return 0;
    }

    private static void Print(Player[] players)
    {
        foreach (Player p in players)
            Console.WriteLine($"  {Time.time,5:0.00}s player {p.playerID}: health {p.data.health,6:0.0} / {p.data.maxHealth:0.0}"
                + $" at ({p.transform.position.x:0.0}, {p.transform.position.y:0.0}){(p.data.dead ? " dead" : "")}");
    }

    private static CardInfo[] ModCards()
    {
        // Keeps only cards whose modName equals the mod's initials, which leaves out cards from
        // other mods.
        return CardManager.cards.Values.Select(c => c.cardInfo).Where(c => c.modName == VeryBalancedPlugin.ModInitials).ToArray();
    }
}
