/*
 * These tests play short fights and encounters through the GameTest scene helpers. They check that
 * a talisman removing itself during board activation does not move later clicks or aura growth
 * onto another talisman. They also check that only one encounter option is highlighted at a time,
 * and that Sum's Activate writes its damage line to the console.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class MendTests : GameTest
{
    private const string Board = Book + "Combat/Board";
    /// <summary>
    /// The trailing "#" takes an option index, so Options + "2" names the third option clone.
    /// </summary>
    private const string Options = Book + "Encounter/Options/Option(Clone)#";

    // A fight whose board holds 7 and 8: Seven (12, self-destructing) and then Window (10< <20)
    // hit, and the enemy falls.
    private static void FightWithSevenThenWindow()
    {
        StartRun("Enemy");
        PlayerManager.instance.AddTalisman(Named("Seven"));
        PlayerManager.instance.AddTalisman(Named("Window"));
        Click(ClickableEvents()[0]);
        // Placing 7 before 8 gives a total of 15, which satisfies both Seven's match on 7 and
        // Window's 10< <20.
        Drag(StackHand(c => c.GetValue() == 7), Board);
        Drag(StackHand(c => c.GetValue() == 8), Board);
    }

    [Fact]
    public void AClickAfterAnEarlierTalismanSelfDestructsActsOnTheClickedTalisman()
    {
        FightWithSevenThenWindow();
        Click(Board + "/Activate");
        // With Seven gone, the remaining talisman icons change position, so no fixed index can be
        // trusted for Window.
        Assert.DoesNotContain("Seven", TalismanIcons());

        // The slot is looked up after activation, so the click lands on Window's current position
        // and not on the slot it held before Seven left.
        Click(Book + "Talismans/Talisman(Clone)#" + Array.IndexOf(TalismanIcons(), "Window") + "/Visual/Icon");
        Assert.Contains("WindowUpgraded", TalismanIcons());
    }

    [Fact]
    public void TheTalismanAfterASelfDestructingOneGrowsItsOwnAura()
    {
        FightWithSevenThenWindow();
        // This reference is taken before activation and stays on the same object even after
        // Seven's removal reorders its siblings.
        Transform windowAura = Host.Find(Book + "Talismans").transform.GetChild(4).GetChild(0).GetChild(0);
        Assert.True(Host.Click(Board + "/Activate"));
        float largest = 0;
        // The test steps one frame at a time while the manager reports animation and records the
        // peak x scale. The 1000-frame cap ends the loop if the animation never finishes.
        for (int frame = 0; frame < 1000 && PlayerManager.instance.IsAnimating(); frame++)
        {
            Host.Run(0);
            largest = Math.Max(largest, windowAura.localScale.x);
        }
        // A peak of exactly 1 means the aura reached full scale, neither stopping short nor
        // overshooting.
        Assert.Equal(1, largest);
    }

    [Fact]
    public void OnlyTheFirstActiveOptionIsLit()
    {
        StartEncounter("Shrine");
        Drag(StackHand(c => c.GetElement() == Element.Fire && c.GetValue() == 9), Book + "Encounter/Board");
        // A single Fire 9 lights only option 2.
        Assert.Equal(new[] { Options + "2/Highlight: image Highlight" }, Lines(Options).Where(l => l.Contains("Highlight")));

        // Two Fire cards meet the first option, so the last one goes dark.
        Drag(StackHand(c => c.GetElement() == Element.Fire && c.GetValue() == 8), Book + "Encounter/Board");
        Assert.Equal(new[] { Options + "0/Highlight: image Highlight" }, Lines(Options).Where(l => l.Contains("Highlight")));
    }

    [Fact]
    public void AnUpgradedTalismanLogsTheAttackItDeals()
    {
        StartRun();
        // Two Fire cards with a total of 17 meet Sum's 10< condition.
        Board board = BoardOf(new Card(9, Element.Fire), new Card(8, Element.Fire));
        StringWriter log = new StringWriter();
        TextWriter console = Console.Out;
        // Console output is redirected so the activation message can be captured, and it is
        // restored before the assertions run.
        Console.SetOut(log);
        int attack = Named("Sum").Activate(board, true);
        Console.SetOut(console);

        Assert.Equal(5, attack);
        Assert.Equal("Talisman Sum activated for 5 damage", log.ToString().Trim());
    }
}
