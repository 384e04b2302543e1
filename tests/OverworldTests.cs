/*
 * These tests cover the overworld map and the events it leads to. A click walks the player to an
 * event and makes the following step current once the reward is taken. Heal events add 10 health
 * up to the maximum, and treasure offers three distinct talismans. Text encounters highlight one
 * option from the cards on their board, and activating the board resolves that option into a
 * reward label.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class OverworldTests : GameTest
{
    private const string Options = Book + "Encounter/Options/Option(Clone)#";

    [Fact]
    public void ClickingAnEventWalksToItOnceAndMovesTheCurrentStep()
    {
        StartRun("Heal");
        string[] first = ClickableEvents();
        // At the start of a run only step 0's events can be clicked, so an event in step 1 refuses
        // the click.
        Assert.False(Host.Click(Book + "Map/Steps/Step(Clone)#1/Event(Clone)#0"));

        // The second click comes while the player walks, so it does nothing.
        Assert.True(Host.Click(first[0]) && Host.Click(first[1]));
        Host.Run();
        // After walking, exactly one marker exists, on the first clicked event, with its fill at
        // 1.00.
        Assert.Equal(new[] { first[0] + "/Marker(Clone): image Marker fill 1.00" }, Lines(Book + "Map/Steps/").Where(l => l.Contains("Marker")));
        // While a reward is pending, no event can be clicked.
        Assert.Empty(ClickableEvents());

        Click(Reward);
        Assert.NotEmpty(ClickableEvents());
        // Taking the reward advances the map, so only step 1's events become clickable.
        Assert.All(ClickableEvents(), e => Assert.Contains("Step(Clone)#1/", e));
    }

    [Fact]
    public void HealEventHealsTenButNotPastMaxHealth()
    {
        StartRun("Heal");
        // Full health is 50, so 15 damage leaves 35. Without the display refresh, the health text
        // would not yet show the damage.
        PlayerManager.instance.GetStats().TakeDamage(15);
        PlayerManager.instance.UpdatePlayerDisplays();

        Click(ClickableEvents()[0]);
        Assert.Equal(Reward + "/Label: \"Heal 10\"", Lines(Reward + "/Label")[0]);
        Click(Reward);
        // The health text has the form current\nmax, and 35 + 10 = 45.
        Assert.Equal(Book + "HealthText: \"45\\n50\"", Lines(Book + "HealthText")[0]);

        Click(ClickableEvents()[0]);
        Click(Reward);
        // A second heal would reach 55, so it is capped at the maximum of 50.
        Assert.Equal(Book + "HealthText: \"50\\n50\"", Lines(Book + "HealthText")[0]);
    }

    [Fact]
    public void TreasureOffersThreeDifferentTalismansAndAddsThePick()
    {
        // The treasure event is placed on step 0, so it is the only clickable event.
        StartRun(treasureStep: 0);
        Click(ClickableEvents().Single());

        // The third space-separated token of an icon line is its image name, as in "…/Icon: image
        // Name".
        string[] offers = Lines(Reward).Where(l => l.Contains("/Icon:")).Select(l => l.Split(' ')[2]).ToArray();
        Assert.Equal(3, offers.Distinct().Count());
        Assert.Equal(3, Lines(Reward).Count(l => l.EndsWith("image Sword")));
        Click(Reward + "#1");

        // The picked talisman joins after the three starting ones, at index 3.
        Assert.Equal(offers[1], TalismanIcons()[3]);
        // Only the text before the first '[' is compared.
        Assert.Equal(Named(offers[1]).GetDescription().Split('[')[0], Condition(3).Split('[')[0]);
        Assert.Empty(Lines(Book + "Result"));
        Assert.All(ClickableEvents(), e => Assert.Contains("Step(Clone)#1/", e));
    }

    [Fact]
    public void TextEncounterShowsItsOptionsAndTheBoardChoosesOne()
    {
        StartEncounter("Shrine");
        Assert.Equal(Book + "Encounter/Text: \"An old shrine hums with power. Offerings of every element lie on its steps.\"", Lines(Book + "Encounter/Text")[0]);
        // Each line is cut after its first ": ", which drops the path and keeps only the shown
        // value.
        Assert.Equal(new[] { "\"2\"", "image Fire", "\"Offer fire [Talisman]\"" }, Lines(Options + "0/").Select(l => l.Substring(l.IndexOf(": ") + 2)));
        Assert.Equal(new[] { "\"15<\"", "\"Pray [UpgradeTalisman]\"" }, Lines(Options + "1/").Select(l => l.Substring(l.IndexOf(": ") + 2)));
        // Option 2's first line is its text, with no condition line before it.
        Assert.Equal(Options + "2/Content/Text: \"Touch the altar [+2 to a card's value]\"", Lines(Options + "2/")[0]);
        Assert.Equal(5, Cards(Hand).Count);

        Drag(Cards(Hand)[0], Book + "Encounter/Board");
        Assert.Single(Cards(Book + "Encounter/Board"));
        // Exactly one option lights up, whichever card is placed.
        Assert.Single(Lines(Options), l => l.Contains("Highlight"));
        Drag(Cards(Book + "Encounter/Board")[0], Hand);
        // Moving the card back empties the board, and the light returns to option 2.
        Assert.Equal(new[] { Options + "2/Highlight: image Highlight" }, Lines(Options).Where(l => l.Contains("Highlight")));

        Click(Book + "Encounter/Board/Activate");
        // Activating the board removes the encounter UI and clears the hand, and the deck still
        // holds all 36 cards.
        Assert.Empty(Lines(Book + "Encounter"));
        Assert.Empty(Cards(Hand));
        Assert.Equal(36, DeckCards().Count);
        Assert.Equal(Reward + "/Label: \"Increase the value\\nof a card by 2\"", Lines(Reward + "/Label")[0]);
    }

    [Fact]
    public void RiskyEncounterListsItsFailureFirstAndChoosesItWheneverItHolds()
    {
        StartEncounter("Bridge", true);
        // Option 0 carries the Risky mark and a "<12" condition, listed ahead of the other
        // options.
        Assert.Equal(new[] { Options + "0/Content/Risky: image Risky", Options + "0/Content/Condition/Text(Clone): \"<12\"", Options + "0/Content/Text: \"Cross in a hurry [Take 8 damage]\"" }, Lines(Options + "0/"));
        Assert.DoesNotContain(Lines(Options + "1/"), l => l.Contains("Risky"));

        // An empty board meets both the failure and the last option; the failure comes first.
        Click(Book + "Encounter/Board/Activate");
        Assert.Equal(Reward + "/Label: \"Damage 8\"", Lines(Reward + "/Label")[0]);
        Click(Reward);
        // Taking the 8 damage turns 50 into 42.
        Assert.Equal(Book + "HealthText: \"42\\n50\"", Lines(Book + "HealthText")[0]);
    }
}
