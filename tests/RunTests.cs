/*
 * These tests go through a run's outer flow: starting from the title screen, the map and starting
 * state it builds, and moving the camera between the book and the deck. They also cover showing
 * and hiding talisman descriptions and restarting. Host.Run lets queued motion or loading finish
 * before the assertions, and a click made during motion is ignored.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class RunTests : GameTest
{
    [Fact]
    public void PlayOnTheTitleScreenStartsANewRun()
    {
        SceneManager.LoadScene("TitleScreen");
        // The title scene is given a chance to load before Play is clicked.
        Host.Run();
        Click("Play");

        Assert.Equal("Game", SceneManager.GetActiveScene().name);
        string[] icons = Lines(Book + "Map/Steps/").Where(l => l.Contains("/Icon:")).ToArray();
        // The fifth '/'-separated segment of an icon path is counted here as its step, and six
        // distinct values are expected.
        Assert.Equal(6, icons.Select(l => l.Split('/')[4]).Distinct().Count());
        Assert.EndsWith("Step(Clone)#5/Event(Clone)/Icon: image Boss", icons.Last());
        Assert.Single(icons, l => l.EndsWith("image Treasure"));
        // A new run starts with only step 0 clickable.
        Assert.All(ClickableEvents(), e => Assert.Contains("Step(Clone)#0/", e));

        // At full health the Health line carries no fill suffix.
        Assert.Equal(new[] { Book + "Health: image Health", Book + "HealthText: \"50\\n50\"" }, Lines(Book + "Health"));
        Assert.Equal(3, TalismanIcons().Length);
        Assert.All(Enumerable.Range(0, 3), i => Assert.NotEmpty(Condition(i)));
        // The starter deck has four elements, each with values 1 to 9, for 36 cards. Both lists
        // are sorted so the deck's order does not matter.
        string[] starterDeck = new[] { "Fire", "Earth", "Water", "Air" }.SelectMany(e => Enumerable.Range(1, 9).Select(v => e + " " + v)).ToArray();
        Assert.Equal(starterDeck.OrderBy(c => c), DeckCards().OrderBy(c => c));
    }

    [Fact]
    public void DeckButtonTogglesBetweenBookAndDeck()
    {
        StartRun();
        Transform view = Host.Find("Camera").transform;
        Click(Book + "DeckButton");
        // The vectors are compared as strings, and Vector3.ToString rounds away small
        // floating-point differences.
        Assert.Equal(new Vector3(2000, 0, -10).ToString(), view.position.ToString());

        // The second click comes while the camera moves, so it is ignored.
        Assert.True(Host.Click(Book + "DeckButton") && Host.Click(Book + "DeckButton"));
        Host.Run();
        Assert.Equal(new Vector3(0, 0, -10).ToString(), view.position.ToString());

        // With transition motion turned off, the camera moves at once, so x is checked with no
        // Host.Run.
        Serialized.Set(PlayerManager.instance, "options", new PlayerOptions { showTransitionMotion = false });
        Assert.True(Host.Click(Book + "DeckButton"));
        Assert.Equal(2000, view.position.x);
    }

    [Fact]
    public void TalismanIconsAndShowAllToggleDescriptions()
    {
        StartRun();
        Click(Book + "Talismans/Talisman(Clone)#1/Visual/Icon");
        // Clicking an icon hides only that talisman's description.
        Assert.Empty(Condition(1));
        Assert.NotEmpty(Condition(0));

        // Two shown against one hidden: all are hidden.
        Click(Book + "Talismans/ShowAll");
        Assert.DoesNotContain(Lines(Book + "Talismans/"), l => l.Contains("/Description/"));
        // All hidden: all are shown.
        Click(Book + "Talismans/ShowAll");
        Assert.All(Enumerable.Range(0, 3), i => Assert.NotEmpty(Condition(i)));
    }

    [Fact]
    public void RestartReloadsAFreshRun()
    {
        StartRun("Heal");
        Click(ClickableEvents()[0]);
        Click(Reward);
        // Taking the reward moves play on to step 1.
        Assert.All(ClickableEvents(), e => Assert.Contains("Step(Clone)#1/", e));

        Click(Book + "Restart");
        Assert.Equal("Game", SceneManager.GetActiveScene().name);
        Assert.All(ClickableEvents(), e => Assert.Contains("Step(Clone)#0/", e));
        // After the restart, no marker is left on the map, and the run again has 36 cards and 3
        // talismans.
        Assert.DoesNotContain(Lines(Book + "Map/Steps/"), l => l.Contains("Marker"));
        Assert.Equal(36, DeckCards().Count);
        Assert.Equal(3, TalismanIcons().Length);
    }
}
