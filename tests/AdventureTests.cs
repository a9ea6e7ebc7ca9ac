/*
 * Tests of the adventure level-select screen, driven through the engine host. Each test can set up
 * the profile, enters the screen from the main menu, clicks drawn controls by their text and runs
 * frames. It then checks the drawn controls, the profile, the sounds playing and the loaded scene.
 * The tests cover locked levels, the info panel, the saved timer checkbox, the music fade before a
 * level loads, and double-click timing.
 */
using System;
using UnityEngine;
using Xunit;

public class AdventureTests : MenuTest
{
    /// <summary>
    /// The optional profile setup goes to EnterMain. After the Adventure object is clicked, 30
    /// frames run before any test reads the drawn controls.
    /// </summary>
    private static void EnterAdventure(Action profileSetup = null)
    {
        EnterMain(profileSetup);
        ClickObject("Adventure");
        EngineHost.Frames(30);
    }

    /// <summary>
    /// Gives the first label in the last frame's drawn controls with this style, so if two labels
    /// share a style, the earlier one wins.
    /// </summary>
    private static DrawnControl Panel(string style)
    {
        return EngineHost.Drawn.Find(c => c.Style == style && c.Kind == "Label");
    }

    [Fact]
    public void LockedLevelsAreDisabledAndThePanelShowsTheHighestUnlocked()
    {
        EnterAdventure(() => Profiles.UnlockLevel(4));
        // With the profile set up this way, 14 level buttons are drawn, and the heading defaults
        // to Scrapyard, the highest unlocked level in this setup.
        Assert.Equal(14, EngineHost.Drawn.FindAll(c => c.Kind == "Button" && c.Style.StartsWith("LevelItem")).Count);
        Assert.True(Find("First Flight").Enabled);
        Assert.False(Find("Narrow Pass").Enabled);
        Assert.True(Find("Scrapyard").Enabled);
        Assert.False(Find("Homecoming").Enabled);
        Assert.Equal("Scrapyard", Panel("Heading").Text);

        // Clicking a disabled level must leave the panel on Scrapyard; the extra frame lets the
        // panel redraw before it is read again.
        ClickOn("Narrow Pass");
        EngineHost.Frame();
        Assert.Equal("Scrapyard", Panel("Heading").Text);
        ClickOn("Back");
        EngineHost.Frames(30);
        Assert.True(MainShows());
    }

    [Fact]
    public void PanelShowsTheChosenLevelsBestTimeAndParts()
    {
        EnterAdventure(() =>
        {
            Profiles.CompletedLevel(3, new TimeSpan(0, 2, 5));
            Profiles.PartsCollectedOnLevel(3, 3);
            Profiles.UnlockLevel(3);
        });
        ClickOn("Narrow Pass");
        Assert.True(Playing("SelectSound"));
        EngineHost.Frame();
        Assert.Equal("Narrow Pass", Panel("Heading").Text);
        Find("Squeeze through the rocks without losing a part.");
        Assert.Contains(EngineHost.Drawn, c => c.Kind == "Label" && c.Image == "Level2");
        // The stored time of 2 minutes 5 seconds is expected as "Best: 2m 5s", and the 3 parts as
        // "3/4".
        Find("Best: 2m 5s");
        Find("Parts: 3/4");

        // A level with no stored completion must show the not-completed text and the no-parts
        // text, without errors.
        ClickOn("First Flight");
        EngineHost.Frame();
        Find("Not yet completed!");
        Find("No parts on level");
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void TimerCheckboxIsSavedAndShowsTheTimerInTheLevel()
    {
        EnterAdventure();
        Assert.Equal("off", Find("Show timer").Value);
        ClickOn("Show timer");
        // The click is saved to the profile at once, before Play is pressed.
        Assert.True(Profiles.UseTimer());
        ClickOn("Play");
        EngineHost.Frames(60);
        Assert.True(GameTimer.Visible);

        // Restart keeps the working folder's files, so the "on" seen afterwards must come from the
        // saved profile.
        Restart();
        EnterAdventure();
        Assert.Equal("on", Find("Show timer").Value);
    }

    [Theory]
    [InlineData("First Flight", "Level1Movie")]
    [InlineData("Narrow Pass", "LevelIntroText")]
    public void PlayFadesTheMusicOutThenStartsTheLevel(string level, string scene)
    {
        EnterAdventure(() => Profiles.UnlockLevel(3));
        ClickOn(level);
        ClickOn("Play");
        Assert.True(Playing("AcceptSound"));
        Sound music = GameObject.Find("Music").GetComponent<Sound>();
        // At the stub's 0.02 s a frame, 25 frames is half a second. The music is then half faded
        // and MainMenu is still loaded; 30 frames later, the level's scene is loaded.
        EngineHost.Frames(25);
        Assert.InRange(music.MaxVolume, 0.4f, 0.6f);
        Assert.Equal("MainMenu", Application.loadedLevelName);
        EngineHost.Frames(30);
        Assert.Equal(scene, Application.loadedLevelName);
        Assert.False(GameTimer.Visible);
        Assert.Empty(EngineHost.Errors);
    }

    [Theory]
    [InlineData(5, "LevelIntroText")]
    [InlineData(20, "MainMenu")]
    public void DoubleClickWithinDoubleClickTimeStartsTheLevel(int framesBetween, string scene)
    {
        EnterAdventure(() => Profiles.UnlockLevel(3));
        ClickOn("Narrow Pass");
        // 5 frames (0.1 s) between clicks starts the level, and 20 frames (0.4 s) does not, so the
        // double-click time lies between the two.
        EngineHost.Frames(framesBetween);
        ClickOn("Narrow Pass");
        EngineHost.Frames(70);
        Assert.Equal(scene, Application.loadedLevelName);
    }
}
