/*
 * These tests resolve encounter rewards and check their effect on health, the deck, talismans and
 * the camera. Deck-choosing rewards move the camera to x 2000 and wait for cards to be picked and
 * confirmed. Confirming returns the camera to 0, clears the result and unlocks the next map step.
 * Cards read from the deck are "Element value" strings, so changes are checked by parsing those
 * two parts.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class ResultTests : GameTest
{
    private const string Activate = Book + "Encounter/Board/Activate";
    private const string Confirm = "Canvas/DeckView/Confirm";

    /// <summary>
    /// Camera x tells the views apart: 0 is the book and 2000 is the deck.
    /// </summary>
    private static float ViewX()
    {
        return Host.Find("Camera").transform.position.x;
    }

    [Fact]
    public void DamageLowersHealth()
    {
        StartEncounter("Cave", true);
        Click(Activate);
        Assert.Equal(Reward + "/Label: \"Damage 2\"", Lines(Reward + "/Label")[0]);
        Click(Reward);
        // The fill of 0.96 is 48 out of 50.
        Assert.Equal(new[] { Book + "Health: image Health fill 0.96", Book + "HealthText: \"48\\n50\"" }, Lines(Book + "Health"));
    }

    [Fact]
    public void RemoveCardFromDeckTakesThePickedCardsForGood()
    {
        StartEncounter("Well");
        Click(Activate);
        Assert.Equal(Reward + "/Label: \"Remove 2 cards\\nfrom the deck\"", Lines(Reward + "/Label")[0]);
        Click(Reward);
        Assert.Equal(2000, ViewX());

        // Too few picked: confirming does nothing.
        Click(Confirm);
        List<string> cards = DeckCards();
        Assert.Equal(36, cards.Count);
        // Three cards are clicked against a limit of two, so the third click is refused.
        Click(DeckPath + "/Card(Clone)#0");
        Click(DeckPath + "/Card(Clone)#1");
        Click(DeckPath + "/Card(Clone)#2");
        Assert.Equal(2, Lines(DeckPath).Count(l => l.Contains("/Selected:")));
        Click(Confirm);

        // The first two cards are removed, and the rest keep their order.
        Assert.Equal(cards.Skip(2), DeckCards());
        Assert.Empty(Lines(Confirm));
        Assert.Equal(0, ViewX());
        Assert.Empty(Lines(Book + "Result"));
        Assert.All(ClickableEvents(), e => Assert.Contains("Step(Clone)#1/", e));
    }

    [Fact]
    public void IncreaseValueOfCardRaisesThePickedCard()
    {
        StartEncounter("Shrine");
        Click(Activate);
        Click(Reward);
        // For example, "Fire 3" splits into "Fire" and "3".
        string[] picked = DeckCards()[0].Split(' ');
        Click(DeckPath + "/Card(Clone)#0");
        Click(Confirm);
        // For example, "Fire 3" becomes "Fire 5".
        Assert.Equal(picked[0] + " " + (int.Parse(picked[1]) + 2), DeckCards()[0]);
        Assert.Equal(0, ViewX());
    }

    [Fact]
    public void DecreaseValueOfCardLowersThePickedCard()
    {
        StartEncounter("Blacksmith");
        Click(Activate);
        Assert.Equal(Reward + "/Label: \"Decrease the value\\nof a card by 1\"", Lines(Reward + "/Label")[0]);
        Click(Reward);
        string[] picked = DeckCards()[4].Split(' ');
        Click(DeckPath + "/Card(Clone)#4");
        Click(Confirm);
        // The card at index 4 loses one point of value and keeps its element.
        Assert.Equal(picked[0] + " " + (int.Parse(picked[1]) - 1), DeckCards()[4]);
    }

    [Fact]
    public void UpgradeWithEveryTalismanUpgradedSaysSoAndContinues()
    {
        StartRun("Enemy");
        // This serialized list marks all three starting talismans as upgraded before the fight, so
        // the upgrade reward finds nothing left to raise.
        Serialized.Set(Find<TalismanVisualCollection>(Book + "Talismans"), "talismanUpgraded", new List<bool> { true, true, true });
        Click(ClickableEvents()[0]);
        WinFight();

        // Newlines in the result text appear as the literal characters \n in these lines.
        Assert.EndsWith("\\n\\nBut all talismans had already been upgraded!\"", Lines(Book + "Result/Text")[0]);
        Assert.Equal(Reward + "/Label: \"Continue\"", Lines(Reward + "/Label")[0]);
        Click(Reward);
        Assert.Empty(Lines(Book + "Result"));
        Assert.All(ClickableEvents(), e => Assert.Contains("Step(Clone)#1/", e));
    }

    [Fact]
    public void TransmutationCardJoinsTheDeckAndLaterTransmutesTheCardAfterIt()
    {
        StartEncounter("Library");
        Click(Activate);
        string[] offers = Lines(Reward).Where(l => l.Contains("/Icon:")).Select(l => l.Split(' ')[2]).ToArray();
        // The two offers are distinct, and one of them is always PlusOne.
        Assert.Equal(2, offers.Distinct().Count());
        Assert.Contains("PlusOne", offers);
        Click(Reward + "#0");
        Assert.Equal(37, DeckCards().Count);
        // Exactly one deck card shows the chosen offer's picture.
        Assert.Single(Lines(DeckPath), l => l.EndsWith("/Picture: image " + offers[0]));
        // Each card shows the background of its kind; the new card is the deck's last.
        Assert.Equal(Enumerable.Repeat("BasicCard", 36).Append("TransmutationCard"), Cards(DeckPath).Select(c => Lines(c + ":")[0].Split(' ')[2]));

        Click(ClickableEvents()[0]);
        // The transmutation card goes onto the board first because it acts on the card placed
        // after it.
        Drag(StackHand(c => c is BaseTransmutationCard), Book + "Encounter/Board");
        string basic = StackHand(c => c.GetCardType() == CardType.Basic && c.GetElement() == Element.Fire && c.GetValue() == 3);
        // The Card object is held before activation so its element and value can be read once the
        // transmutation has happened.
        Card card = Find<CardInstance>(basic).GetCard();
        Drag(basic, Book + "Encounter/Board");
        Click(Activate);

        // PlusOne turns Fire 3 into Fire 4. Any other offer keeps the value at 3 and takes the
        // element spelled by its name after the first two characters.
        Assert.Equal(offers[0] == "PlusOne" ? "Fire 4" : offers[0].Substring(2) + " 3", card.GetElement() + " " + card.GetValue());
        // The transmutation card stays in the deck, so the count stays at 37.
        Assert.Equal(37, DeckCards().Count);
    }

    [Fact]
    public void RandomizeRandomCardGivesDeckCardsNewValues()
    {
        StartEncounter("Merchant");
        Click(Activate);
        Assert.Equal(Reward + "/Label: \"Randomize 2 random\\ncards\"", Lines(Reward + "/Label")[0]);
        List<string> before = DeckCards();
        Click(Reward);

        List<string> after = DeckCards();
        Assert.Equal(36, after.Count);
        // Cards are compared position by position, so the deck order must not change. The range of
        // 1 to 2 allows one of the two cards to keep its old string.
        Assert.InRange(after.Where((c, i) => c != before[i]).Count(), 1, 2);
        // The deck view scrolled down to a changed card's row, below the top.
        Assert.InRange(Find<UnityEngine.UI.ScrollRect>("Canvas/DeckView/Scroll").verticalNormalizedPosition, 0.01f, 0.99f);
        // This reward returns to the book view without asking for a confirm.
        Assert.Equal(0, ViewX());
        Assert.Empty(Lines(Book + "Result"));
    }
}
