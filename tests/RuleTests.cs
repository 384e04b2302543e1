/*
 * These tests check the game's rules directly on built boards and objects instead of through
 * clicks. They cover talisman and option conditions, their description and condition text, result
 * previews, block handling in Stats, symbol parsing in text, deck refills and restoring, and the
 * limits on deck selection. Options are built by writing their serialized fields.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class RuleTests : GameTest
{
    /// <summary>
    /// Cards are Fire unless an element is given.
    /// </summary>
    private static Card C(int value, Element element = Element.Fire)
    {
        return new Card(value, element);
    }

    /// <summary>
    /// The four condition arrays start empty, and the given name/value pairs are written over them.
    /// Each option therefore carries only the conditions its test names.
    /// </summary>
    private static TextEncounterOption Option(params object[] fields)
    {
        TextEncounterOption option = Serialized.Set(new TextEncounterOption(), "elementMatch", new Element[0], "elementMatchAmounts", new int[0],
            "totalValueMatch", new int[0], "valueMatch", new int[0]);
        return Serialized.Set(option, fields);
    }

    [Fact]
    public void ElementalTalismansNeedEveryElementInItsAmount()
    {
        StartRun();
        Talisman fireball = Named("Fireball");
        Talisman quake = Named("Quake");
        Assert.Equal("x2[Fire]", fireball.GetDescription());
        Assert.Equal("[Earth][Air]", quake.GetDescription());
        // Two Fire cards meet x2[Fire], but one Fire with one Water does not.
        Assert.True(fireball.IsActive(BoardOf(C(1), C(2))));
        Assert.False(fireball.IsActive(BoardOf(C(1), C(2, Element.Water))));
        Assert.True(quake.IsActive(BoardOf(C(1, Element.Air), C(2, Element.Earth))));
        // Quake needs one Earth and one Air, so two Earth cards fail.
        Assert.False(quake.IsActive(BoardOf(C(1, Element.Earth), C(2, Element.Earth))));
    }

    [Fact]
    public void MatchingValueTalismansMatchAFixedOrAnInstanceValue()
    {
        StartRun();
        Talisman seven = Named("Seven");
        Assert.Equal("!#=7!", seven.GetDescription());
        // One 7 on the board is enough, and the other card does not matter. A board of 6 and 8
        // fails.
        Assert.True(seven.IsActive(BoardOf(C(2), C(7))));
        Assert.False(seven.IsActive(BoardOf(C(6), C(8))));

        Talisman clover = Named("Clover");
        // Clover reads the instance value stored in slot 0, and its description shows that drawn
        // value.
        PlayerManager.instance.RandomizeTalismanInstanceValue(0);
        int value = PlayerManager.instance.GetTalismanInstanceValue(0);
        Assert.Equal("#=" + value, clover.GetDescription());
        Assert.True(clover.IsActive(BoardOf(C(value))));
        Assert.False(clover.IsActive(BoardOf(C(value + 1))));
        // Clover adds no board-activation effect, while BigRedButton adds 1.
        Assert.Equal(0, clover.OnBoardActivatedEffects());
        Assert.Equal(1, Named("BigRedButton").OnBoardActivatedEffects());
    }

    [Fact]
    public void NumberPairTalismansNeedThatManyCardsOfOneValue()
    {
        StartRun();
        Assert.Equal("x2#", Named("Pair").GetDescription());
        // The two 5s need not be next to each other.
        Assert.True(Named("Pair").IsActive(BoardOf(C(5), C(3), C(5))));
        Assert.False(Named("Pair").IsActive(BoardOf(C(5), C(3))));
        Assert.True(Named("Triple").IsActive(BoardOf(C(5), C(5), C(5))));
        // Two pairs do not make a triple.
        Assert.False(Named("Triple").IsActive(BoardOf(C(5), C(5), C(3), C(3))));
    }

    [Fact]
    public void OddEvenTalismansIgnoreAZeroTotalAndCountNegativeTotals()
    {
        StartRun();
        Talisman odd = Named("Odd");
        Talisman even = Named("Even");
        Assert.Equal("odd", odd.GetDescription());
        Assert.Equal("even", even.GetDescription());
        Assert.True(odd.IsActive(BoardOf(C(1), C(2))));
        Assert.False(even.IsActive(BoardOf(C(1), C(2))));
        // An empty board totals 0, which counts as neither odd nor even.
        Assert.False(odd.IsActive(BoardOf()));
        Assert.False(even.IsActive(BoardOf()));
        // A total of -3 is odd and a total of -4 is even.
        Assert.True(odd.IsActive(BoardOf(C(-3))));
        Assert.True(even.IsActive(BoardOf(C(-4))));
    }

    [Fact]
    public void ValueTalismansCompareTheTotalWithOneBoundOrBoth()
    {
        StartRun();
        Assert.Equal("10<", Named("Sum").GetDescription());
        Assert.True(Named("Sum").IsActive(BoardOf(C(5), C(6))));
        // The bound is strict: 11 passes and 10 fails.
        Assert.False(Named("Sum").IsActive(BoardOf(C(5), C(5))));
        Assert.Equal("<15", Named("Low").GetDescription());
        // An empty board totals 0, which is below 15. A total of exactly 15 fails.
        Assert.True(Named("Low").IsActive(BoardOf()));
        Assert.False(Named("Low").IsActive(BoardOf(C(9), C(6))));
        Assert.Equal("10< <20", Named("Window").GetDescription());
        Assert.True(Named("Window").IsActive(BoardOf(C(11))));
        Assert.False(Named("Window").IsActive(BoardOf(C(10))));
        // Both Window bounds are strict: 11 passes, while 10 and 20 both fail.
        Assert.False(Named("Window").IsActive(BoardOf(C(9), C(9), C(2))));
    }

    [Fact]
    public void OptionConditionsAreJoinedByPlusAndMustAllHold()
    {
        StartRun();
        TextEncounterOption option = Option("elementMatch", new[] { Element.Fire, Element.Water }, "elementMatchAmounts", new[] { 2, 1 },
            "totalValueMatch", new[] { 10, 20 }, "valueMatch", new[] { 3 }, "greaterThan", 5, "lessThan", 15);
        // The parts are joined by "+": element amounts, the allowed totals separated by commas,
        // "#=" value matches, and the two bounds.
        Assert.Equal("2[Fire][Water]+10,20+#=3+5< <15", option.GetConditionText());
        // Fire 3, Fire 4 and Water 3 give two Fire and one Water, a total of 10, a 3 on the board,
        // and 5 < 10 < 15, so every part holds.
        Assert.True(option.IsActive(BoardOf(C(3), C(4), C(3, Element.Water))));
        // There is only one Fire card, although the total of 10 and the 3 are both present.
        Assert.False(option.IsActive(BoardOf(C(3), C(3, Element.Water), C(4, Element.Water))));
        // The total is 11, which is neither 10 nor 20.
        Assert.False(option.IsActive(BoardOf(C(3), C(4), C(4, Element.Water))));
        // The total of 10 and the elements fit, but no card has the value 3.
        Assert.False(option.IsActive(BoardOf(C(4), C(4), C(2, Element.Water))));

        // Only the parts that are set appear, still joined by "+".
        Assert.Equal("#=1,2+5<", Option("valueMatch", new[] { 1, 2 }, "greaterThan", 5).GetConditionText());
        Assert.Equal("<15", Option("lessThan", 15).GetConditionText());
        Assert.Equal("", Option().GetConditionText());
        // An option with no conditions shows empty text and is active even on an empty board.
        Assert.True(Option().IsActive(BoardOf()));
    }

    [Fact]
    public void ResultPreviewsUseSingularAndPluralForms()
    {
        Assert.Equal("Remove 1 card", Option("result", Result.RemoveCardFromDeck, "resultAmount", 1).GetResultPreview());
        Assert.Equal("Remove 3 cards", Option("result", Result.RemoveCardFromDeck, "resultAmount", 3).GetResultPreview());
        // A single redraw token drops the number, and several switch to the plural form.
        Assert.Equal("Redraw token", Option("result", Result.RedrawToken, "resultAmount", 1).GetResultPreview());
        Assert.Equal("2 redraw tokens", Option("result", Result.RedrawToken, "resultAmount", 2).GetResultPreview());
        // UpgradeTalisman is shown by its enum name.
        Assert.Equal("UpgradeTalisman", Option("result", Result.UpgradeTalisman).GetResultPreview());
    }

    [Fact]
    public void TakeDamageSubtractsBlockAndUsesItUpOnlyWithDamageBlock()
    {
        Stats stats = Serialized.Set(new Stats { block = 3 }, "maxHealth", 20);
        stats.RefillHealth();
        // The 7 damage minus 3 block gives 4, and without the flag the block stays.
        Assert.Equal(4, stats.TakeDamage(7));
        Assert.Equal(3, stats.block);
        // With the flag, the same 4 damage gets through and the block is used up.
        Assert.Equal(4, stats.TakeDamage(7, true));
        Assert.Equal(0, stats.block);
        // Two hits of 4 take health from 20 down to 12.
        Assert.Equal(12, stats.GetHealth());

        stats.block = 5;
        Assert.Equal(0, stats.TakeDamage(3));
        Assert.Equal(5, stats.block);
        // Damage of 3 against a block of 5 deals nothing and leaves 2 block, so health stays at
        // 12.
        Assert.Equal(0, stats.TakeDamage(3, true));
        Assert.Equal(2, stats.block);
        Assert.Equal(12, stats.GetHealth());
    }

    [Fact]
    public void CreateUIForTextSplitsTextAndSymbolsInOrder()
    {
        StartRun();
        Transform parent = new GameObject("Parent").transform;
        PlayerManager.instance.CreateUIForText("Deal 3 [Fire] damage[Sword]", parent);
        // Each bracketed name becomes a Symbol clone between the Text clones, in order. The spaces
        // around the symbols are kept.
        Assert.Equal(new[] { "Parent/Text(Clone)#0: \"Deal 3 \"", "Parent/Symbol(Clone)#0: image Fire", "Parent/Text(Clone)#1: \" damage\"", "Parent/Symbol(Clone)#1: image Sword" }, Lines("Parent/"));
    }

    [Fact]
    public void AnEmptyDeckTakesBackItsDiscardsAndRevertBringsEveryCardBack()
    {
        StartRun();
        Deck deck = Find<Deck>(DeckPath);
        // The snapshot taken here is what RevertToCopy restores.
        deck.StoreCopy();
        for (int i = 0; i < 36; i++)
            deck.Discard(deck.DrawCard());
        Assert.Equal(0, deck.GetCardCount());

        Board board = BoardOf();
        board.AddCard(deck.DrawCard());
        // Drawing from the empty pile takes back the 36 discards, and one of them is drawn,
        // leaving 35.
        Assert.Equal(35, deck.GetCardCount());
        deck.RevertToCopy();
        Assert.Equal(36, deck.GetCardCount());
        // Reverting restores all 36 cards and also takes the drawn card off the board.
        Assert.Empty(board.GetCards());
    }

    [Fact]
    public void DeckSelectionPicksBasicCardsOnlyUpToTheMaximum()
    {
        StartRun();
        PlayerManager.instance.AddCard(new ValueAddTransmutationCard());
        // The selection allows at most one card.
        PlayerManager.instance.GetResultManager().StartDeckSelection(1, false);
        Host.Run();
        string[] cards = Cards(DeckPath).ToArray();

        // The added transmutation card sits last, at index 36, and refuses selection because only
        // basic cards can be picked.
        Click(cards[36]);
        Click(cards[0]);
        // Once the limit of one is reached, a second card cannot be selected.
        Click(cards[1]);
        Assert.Equal(new[] { cards[0] + "/Selected: image Selected" }, Lines(DeckPath).Where(l => l.Contains("Selected")));
        // Clicking a selected card again deselects it.
        Click(cards[0]);
        Assert.DoesNotContain(Lines(DeckPath), l => l.Contains("Selected"));
    }
}
