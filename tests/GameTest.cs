using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The engine stand-in is one static world.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Drives the scenes as a player does, through the host: clicks, drags and the screen.
/// </summary>
public abstract class GameTest
{
    protected const string Book = "Canvas/Book/";
    protected const string Hand = Book + "Hand";
    protected const string DeckPath = "Canvas/DeckView/Scroll/Deck";
    protected const string Reward = Book + "Result/Options/Reward(Clone)";

    protected GameTest()
    {
        SceneBuilder.Register();
        UnityEngine.Random.InitState(7);
    }

    // Loads the Game scene; every map event is of the kind given, if one is.
    protected static void StartRun(string events = null, int mapHeight = 6, int treasureStep = 2)
    {
        SceneManager.LoadScene("Game");
        OverworldManager overworld = Find<OverworldManager>(Book + "Map");
        if (events != null)
            Serialized.Set(overworld, "eventTypePlacementSet", Enumerable.Repeat(events, 10).ToArray());
        Serialized.Set(overworld, "mapHeight", mapHeight, "treasureStep", treasureStep);
        Host.Run();
    }

    // Walks onto a text event that holds the named encounter.
    protected static void StartEncounter(string name, bool risky = false)
    {
        StartRun(risky ? "RiskyText" : "Text");
        PlayerManager.instance.encounterIWantForTesting = name;
        Click(ClickableEvents()[0]);
    }

    protected static T Find<T>(string path)
    {
        return Host.Find(path).GetComponent<T>();
    }

    protected static string[] Lines(string prefix)
    {
        return Host.Screen().Split('\n').Where(l => l.StartsWith(prefix)).ToArray();
    }

    protected static string PathOf(string line)
    {
        return line.Substring(0, line.IndexOf(':'));
    }

    protected static void Click(string path)
    {
        Assert.True(Host.Click(path), "click " + path);
        Host.Run();
    }

    protected static void Drag(string from, string to)
    {
        Assert.True(Host.Drag(from, to), "drag " + from);
        Host.Run();
    }

    protected static List<string> Cards(string collection)
    {
        return Lines(collection + "/Card").Where(l => l.EndsWith(" button")).Select(PathOf).ToList();
    }

    // Each card of the deck as "Element value"; a transmutation card shows no value.
    protected static List<string> DeckCards()
    {
        return Cards(DeckPath).Select(c => Lines(c + "/Picture:")[0].Split(' ')[2] + " " + string.Concat(Lines(c + "/Value:").Select(l => l.Split('"')[1]))).ToList();
    }

    protected static string[] ClickableEvents()
    {
        return Lines(Book + "Map/Steps/").Where(l => l.EndsWith(": button")).Select(PathOf).ToArray();
    }

    protected static string[] TalismanIcons()
    {
        return Lines(Book + "Talismans/").Where(l => l.Contains("/Visual/Icon:")).Select(l => l.Split(' ')[2]).ToArray();
    }

    protected static string Condition(int talisman)
    {
        return string.Concat(Lines(Book + "Talismans/Talisman(Clone)#" + talisman + "/Description/Condition/").Select(l => l.Split('"')[1]));
    }

    protected static Talisman Named(string name)
    {
        FieldInfo talismans = typeof(TalismanList).GetField("talismans", BindingFlags.Instance | BindingFlags.NonPublic);
        return PlayerManager.instance.talismanLists.SelectMany(l => (Talisman[])talismans.GetValue(l)).First(t => t.name == name);
    }

    // Moves a card of the deck or the hand to the hand's end, as a lucky draw would.
    protected static string StackHand(System.Func<Card, bool> which)
    {
        VisualCardCollection hand = Find<VisualCardCollection>(Hand);
        CardInstance card = Find<Deck>(DeckPath).GetCardInstances().Concat(hand.GetCardInstances()).First(c => which(c.GetCard()));
        hand.AddCard(card, true);
        return Cards(Hand).Last();
    }

    // The combat board holding just these cards.
    protected static Board BoardOf(params Card[] cards)
    {
        Board board = Find<Board>(Book + "Combat/Board");
        board.Empty(false);
        foreach (Card card in cards)
            board.AddCard(CardInstance.InstantiateCard(card));
        return board;
    }

    // Plays the whole hand each turn until the fight ends.
    protected static void WinFight()
    {
        for (int turn = 0; turn < 40 && Host.Find(Book + "Combat").activeInHierarchy; turn++)
        {
            while (Cards(Hand).Count > 0)
                Drag(Cards(Hand)[0], Book + "Combat/Board");
            Click(Book + "Combat/Board/Activate");
        }
        Assert.False(Host.Find(Book + "Combat").activeInHierarchy);
    }
}
