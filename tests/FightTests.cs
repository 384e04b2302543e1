/*
 * Plays whole fights the way a player would: it starts a run, clicks a map step, drags cards from
 * the hand to the combat board and clicks Activate, then checks the screen lines and the game's
 * objects. The tests cover a normal enemy turn and its talisman-upgrade reward, a boss reward with
 * the level-two map, the level-three end of the demo, and two talismans whose shown condition
 * follows their stored values. GameTest seeds the random generator with 7 before each test, so the
 * rolled values repeat from run to run.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class FightTests : GameTest
{
    /// <summary>
    /// In type positions such as Find&lt;Board&gt; the name still means the Board class; elsewhere
    /// it means this path.
    /// </summary>
    private const string Board = Book + "Combat/Board";

    [Fact]
    public void EnemyFightIsPlayedTurnByTurnAndWon()
    {
        StartRun("Enemy");
        Click(ClickableEvents()[0]);
        Enemy enemy = Find<Enemy>(PathOf(Lines(Book + "Combat/Enemy/")[0]));
        Assert.Equal(5, Cards(Hand).Count);
        Assert.DoesNotContain(ClickableEvents(), e => e.Contains("Step"));

        // Cards(Hand) is read again before each drag, so if the other cards keep their order the
        // three drags take the second, third and fifth of the five, and two cards stay in the
        // hand.
        Drag(Cards(Hand)[1], Board);
        Drag(Cards(Hand)[1], Board);
        Drag(Cards(Hand)[2], Board);
        Board board = Find<Board>(Board);
        Assert.Equal(Book + "Total: \"" + board.GetValue() + "\"", Lines(Book + "Total")[0]);
        int attack = TalismanIcons().Select(Named).Where(t => t.IsActive(board)).Sum(t => t.GetAttack());
        int health = enemy.GetStats().GetHealth();

        // The talismans hit, the two cards left in the hand block, the enemy hits back.
        Click(Board + "/Activate");
        // With the fixed seed the talismans deal at least 1 damage but leave the enemy alive, so
        // the fight goes on past this turn.
        Assert.InRange(attack, 1, health - 1);
        Assert.Equal(health - attack, enemy.GetStats().GetHealth());
        // An enemy attack of 6 leaves the player at 46, and an attack of 2 or less leaves 50,
        // because the difference is floored at zero.
        Assert.Equal(50 - System.Math.Max(0, enemy.GetStats().attack - 2), PlayerManager.instance.GetStats().GetHealth());
        Assert.Empty(Cards(Board));
        Assert.Equal(5, Cards(Hand).Count);
        // Low ("<15") meets the emptied board, but a turn ends with every aura off.
        Assert.Contains("Low", TalismanIcons());
        Assert.DoesNotContain(Lines(Book + "Talismans/"), l => l.Contains("/Visual/Aura"));

        WinFight();
        Assert.Contains(Lines(Book + "Result/Text")[0].Split('"')[1], new[] { "The enemy falls. Its power flows into one of my talismans.", "One last blow and the way is clear. A talisman glows brighter." });
        Assert.Equal(TalismanIcons().Length, Lines(Book + "Talismans/").Count(l => l.Contains("UpgradeRing")));
        Assert.Empty(Cards(Hand));
        Assert.Equal(36, DeckCards().Count);

        string icon = TalismanIcons()[0];
        // Host.Click is used here without the helper's Host.Run, so the first upgrade is still
        // playing when the next click arrives.
        Assert.True(Host.Click(Book + "Talismans/Talisman(Clone)#0/Visual/Icon"));
        // A second pick while the first upgrade plays upgrades nothing more.
        Click(Book + "Talismans/Talisman(Clone)#1/Visual/Icon");
        Assert.Equal(icon + "Upgraded", TalismanIcons()[0]);
        Assert.DoesNotContain(TalismanIcons().Skip(1), i => i.EndsWith("Upgraded"));
        Assert.Equal(Named(icon).GetAttack(true) + "", Lines(Book + "Talismans/Talisman(Clone)#0/Description/Attack/")[0].Split('"')[1]);
        Assert.Empty(Lines(Book + "Result"));
        // With the result gone, only steps of the next map row, Step(Clone)#1, can be clicked.
        Assert.All(ClickableEvents(), e => Assert.Contains("Step(Clone)#1/", e));
        Assert.DoesNotContain(Lines(Book + "Talismans/"), l => l.Contains("/Visual/Aura"));
    }

    [Fact]
    public void BossFightRewardsATalismanAndRebuildsTheMapForLevelTwo()
    {
        StartRun(mapHeight: 1);
        Click(ClickableEvents().Single());
        Assert.Single(Lines(Book + "Combat/Enemy/Ogre(Clone):"));
        WinFight();

        // Field 2 of an icon line, split at spaces, is the talisman's icon name, which is how
        // TalismanIcons reads it.
        string[] offers = Lines(Reward).Where(l => l.Contains("/Icon:")).ToArray();
        Assert.Equal(3, offers.Distinct().Count());
        int talismans = TalismanIcons().Length;
        Click(PathOf(Lines(Reward)[0]));
        Assert.Equal(talismans + 1, TalismanIcons().Length);
        Assert.Equal(offers[0].Split(' ')[2], TalismanIcons().Last());
        Assert.Equal(2, PlayerManager.instance.GetLevel());

        // Winning the boss fight also rebuilds the map for level two, and the fight there deals
        // six cards.
        Assert.EndsWith("image Boss", Lines(Book + "Map/Steps/")[1]);
        Click(ClickableEvents().Single());
        Assert.Single(Lines(Book + "Combat/Enemy/Hydra(Clone):"));
        Assert.Equal(6, Cards(Hand).Count);
    }

    [Fact]
    public void LevelThreeBossEndsTheDemo()
    {
        StartRun(mapHeight: 1);
        // The stored level is set to 3 before the boss fight, so this win ends the demo.
        Serialized.Set(PlayerManager.instance, "level", 3);
        Click(ClickableEvents().Single());
        WinFight();

        Assert.Equal(Book + "Result/Text: \"You beat the demo!\"", Lines(Book + "Result/Text")[0]);
        Assert.Equal(Reward + "/Label: \"Exit to Title Screen\"", Lines(Reward + "/Label")[0]);
        Click(Reward);
        Assert.Equal("TitleScreen", SceneManager.GetActiveScene().name);
        Assert.Equal("Play: \"Play\" button", Lines("Play")[0]);
    }

    [Fact]
    public void CloverAndBigRedButtonShowTheirValueAtEachFightAndTheButtonRerolls()
    {
        StartRun("Enemy");
        PlayerManager.instance.AddTalisman(Named("Clover"));
        PlayerManager.instance.AddTalisman(Named("BigRedButton"));
        Assert.Equal("#=0", Condition(3));

        Click(ClickableEvents()[0]);
        Assert.InRange(PlayerManager.instance.GetTalismanInstanceValue(0), 1, 8);
        Assert.Equal("#=" + PlayerManager.instance.GetTalismanInstanceValue(0), Condition(3));
        Assert.Equal("#=" + PlayerManager.instance.GetTalismanInstanceValue(1), Condition(4));

        // The test plays three empty turns and needs the button's shown value to change at least
        // once, which the seed-7 rolls make happen.
        var shown = Enumerable.Range(0, 3).Select(turn =>
        {
            Click(Book + "Combat/Board/Activate");
            Assert.Equal("#=" + PlayerManager.instance.GetTalismanInstanceValue(1), Condition(4));
            return Condition(4);
        }).ToList();
        Assert.True(shown.Distinct().Count() > 1);
    }
}
