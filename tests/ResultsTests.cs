/*
 * Tests the results window shown after a level. ShowResults creates a profile and opens the window
 * for the default ship, and each test checks what the window draws or where its buttons lead. The
 * window shows chapter stats, the ship and its parts, and buttons to go on, replay, return to the
 * menu, browse for another ship or edit this one. Browsing and editing set the ship for the next
 * level, and opening the results scene without ShowResults is refused.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class ResultsTests : DialogTest
{
    private const string Browse = "Choose another ship for the next chapter";
    private const string Edit = "Repair or change your ship";

    /// <summary>
    /// A level's end as it calls ShowResults, with a new profile playing the default ship.
    /// </summary>
    private static void ShowResults(int completedLevelIndex, Action profileSetup = null)
    {
        EngineHost.Start(0);
        Profiles.Initialize();
        Profiles.CreateProfile("Tester", true);
        if (profileSetup != null) profileSetup();
        // The next level is the completed one plus one. The window gets 2 of 5 parts and a time of
        // 1 h 1 min 5.437 s.
        ResultsScreen.ShowResults(ShipBlueprint.LoadShip("DefaultShip"), completedLevelIndex, completedLevelIndex + 1, 2, 5,
            new TimeSpan(0, 1, 1, 5, 437));
        EngineHost.Frames(2);
    }

    [Fact]
    public void WindowShowsTheChaptersStatsShipAndPartsInRows()
    {
        ShowResults(6);
        Find("Chapter 5 results");
        // The time shows as total minutes, then seconds and hundredths: 1 h 1 min gives 61, then
        // 05, and 437 ms gives 43.
        Find("2/5\n61:05:43");
        Assert.Contains(EngineHost.Drawn, c => c.Image == "[Cabin(Clone),ModuleJ(Clone),ModuleJ(Clone),RocketSmall(Clone),RocketSmall(Clone),RocketSmall(Clone)]");
        DrawnControl moduleJ = EngineHost.Drawn.Single(c => c.Image == "[ModuleJ(Clone)]");
        DrawnControl rocket = EngineHost.Drawn.Single(c => c.Image == "[RocketSmall(Clone)]");
        // An equal y places the part images in one row.
        Assert.Equal(moduleJ.Rect.y, rocket.Rect.y);
        Assert.Equal(new[] { "2", "4" }, EngineHost.Drawn.Where(c => c.Style == "ResultsPartBoxText").Select(c => c.Text));
        Find(Browse);
        Find(Edit);
        Assert.Empty(EngineHost.Errors);
    }

    [Theory]
    [InlineData(false, false)]
    [InlineData(true, true)]
    public void AnEarlierChapterShowsBrowseAndEditOnlyOnceLevelFourIsCompleted(bool levelFourCompleted, bool shown)
    {
        // Completed index 4 is Chapter 3. Browse and edit are drawn there only once level 4 is
        // completed, which the setup does in the true case.
        ShowResults(4, () => { if (levelFourCompleted) Profiles.CompletedLevel(4, TimeSpan.FromSeconds(90)); });
        Find("Chapter 3 results");
        Assert.Equal(shown, EngineHost.Drawn.Exists(c => c.Tooltip == TimedTooltip.TooltipPrefix + Browse));
        Assert.Equal(shown, EngineHost.Drawn.Exists(c => c.Tooltip == TimedTooltip.TooltipPrefix + Edit));
    }

    [Theory]
    [InlineData("Go on to the next chapter", "LevelIntroText", "Chapter 6")]
    [InlineData("Play this chapter again", "LevelIntroText", "Chapter 5")]
    [InlineData("Back to the main menu", "MainMenu", "Start")]
    public void ButtonsLeadToTheNextOrSameChapterOrTheMenu(string button, string scene, string shown)
    {
        ShowResults(6);
        // From Chapter 5 the buttons lead to the intro of Chapter 6, back to the intro of Chapter
        // 5, or to the main menu with Start.
        Press(button);
        EngineHost.Frame();
        Assert.Equal(scene, Application.loadedLevelName);
        Find(shown);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void BrowsedShipBecomesTheNextLevelsShipAndCancelBringsTheWindowBack()
    {
        ShowResults(6, () =>
        {
            // The ships are loaded before Arrow is saved. The browse list then holds DefaultShip,
            // highlighted, and Arrow.
            ShipBlueprint.LoadShips();
            ShipBlueprint arrow = ShipBlueprint.CreateFromScratch(new ShipModuleBlueprint("Standard", "Cabin"));
            arrow.AddModule(new ShipModuleBlueprint("Standard", "ModuleJ"), new Point(1, 0));
            arrow.Name = "Arrow";
            ShipBlueprint.SaveShip(arrow);
        });
        Press(Browse);
        Assert.Equal("DefaultShip on, Arrow", Rows());
        Assert.DoesNotContain(EngineHost.Drawn, c => c.Text == "Chapter 5 results");
        Press("Back to the levels");
        Find("Chapter 5 results");

        Press(Browse);
        Press("Arrow");
        Press("Fly this ship in the next level");
        Assert.Equal("Arrow", AutomaticShipLoader.ShipToUseInNextLevel.Name);
        Assert.Contains(EngineHost.Drawn, c => c.Image == "[Cabin(Clone),ModuleJ(Clone)]");
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void EditedShipBecomesTheNextLevelsShipAndTheCameraComesBack()
    {
        ShowResults(6);
        Vector3 cameraPosition = Camera.main.transform.position;
        Press(Edit);
        Assert.DoesNotContain(EngineHost.Drawn, c => c.Text == "Chapter 5 results");
        // The rocket in the cell left of the middle one below the cabin is removed.
        Vector3 rocket = Camera.main.WorldToScreenPoint(new Vector3(-2f, -2f, 0f));
        // WorldToScreenPoint counts y up from the bottom of the screen, so y is flipped for the
        // click.
        Click(rocket.x, Screen.height - rocket.y);
        Press("Done");
        Find("Chapter 5 results");
        // The default ship's six parts (cabin, two ModuleJ and three rockets) become five once the
        // rocket is removed.
        Assert.Equal(5, AutomaticShipLoader.ShipToUseInNextLevel.Cast<object>().Count());
        // After Done, the camera returns to its earlier position and to a perspective view.
        Assert.Equal(cameraPosition, Camera.main.transform.position);
        Assert.False(Camera.main.orthographic);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void TimerCheckboxIsSavedInTheProfileAndShowsTheTimer()
    {
        ShowResults(6);
        Press("Show the level timer");
        Assert.True(Profiles.UseTimer());
        // The choice is stored in the profile, so it still holds after a restart.
        Assert.True(GameTimer.Visible);
        Restart();
        Profiles.Initialize();
        Assert.True(Profiles.UseTimer());
    }

    [Fact]
    public void TheSceneStartedWithoutShowResultsIsRefused()
    {
        Start(Scenes.ResultsIndex);
        // Without ShowResults, the scene records an InvalidOperationException and draws nothing.
        Assert.IsType<InvalidOperationException>(EngineHost.Errors[0]);
        Assert.Empty(EngineHost.Drawn);
    }

    [Fact]
    public void NextReplayMenuAndBrowseAreDrawnWithTheirOwnStyles()
    {
        ShowResults(6);
        Assert.Equal(new[] { "ButtonNext", "ButtonReplay", "ButtonMenu", "ButtonBrowse" },
            new[] { "Go on to the next chapter", "Play this chapter again", "Back to the main menu", Browse }.Select(t => Find(t).Style));
    }
}
