/*
 * Drives the ship browse, load, save and delete dialogs through the menu with simulated presses,
 * and checks the blueprints, files, builder state and ship limit that result. Each test first
 * stores its own ships with StoreShips, then opens a screen from the main menu with OpenScreen,
 * and then reads back the labels, the list rows and the name field. Steam mode is switched per
 * test before CloudFile.Initialize, so the same flows are checked with local files and with cloud
 * storage.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class SaveLoadTests : DialogTest
{
    /// <summary>
    /// Compared exactly with drawn text, so any change in wording or line break makes the limit
    /// test fail.
    /// </summary>
    private const string LimitMessage = "Can't create a new ship file.\nThe ship limit is reached.";

    /// <summary>
    /// A cabin with the given number of ModuleJ; a new profile affords two.
    /// </summary>
    private static ShipBlueprint Ship(string name, int modules)
    {
        // Each ModuleJ goes one cell further right, at x = i + 1, so Ship("Arrow", 3) enumerates 4
        // entries counting the cabin.
        ShipBlueprint ship = ShipBlueprint.CreateFromScratch(new ShipModuleBlueprint("Standard", "Cabin"));
        for (int i = 0; i < modules; i++)
        {
            ship.AddModule(new ShipModuleBlueprint("Standard", "ModuleJ"), new Point(i + 1, 0));
        }
        ship.Name = name;
        return ship;
    }

    /// <summary>
    /// Stores the ships, as the builder's Save would, before the menu starts.
    /// </summary>
    private static void StoreShips(params ShipBlueprint[] ships)
    {
        // The stored list is loaded before any ship is saved, in the same order that ShipTests
        // uses.
        ShipBlueprint.LoadShips();
        foreach (ShipBlueprint ship in ships) ShipBlueprint.SaveShip(ship);
    }

    private static void OpenScreen(string sign)
    {
        EnterMain();
        ClickObject(sign);
        // Runs 40 frames before the test reads what the screen draws.
        EngineHost.Frames(40);
    }

    /// <summary>
    /// Opens the save dialog as the ship builder's Save does, for the default ship it starts with.
    /// </summary>
    private static void OpenSaveFromBuilder()
    {
        OpenScreen("Ship-O-Matic");
        Press("Build Ship");
        Press("Save");
    }

    private static int ModuleCount(ShipBlueprint ship)
    {
        // Counts every entry the blueprint enumerates, the cabin included.
        return ship.Cast<object>().Count();
    }

    private static string NameField()
    {
        // Reads the first drawn text field, which is the ship name field in these dialogs.
        return EngineHost.Drawn.Find(c => c.Kind == "TextField").Text;
    }

    [Fact]
    public void LoadOpensAnyListedShipInTheBuilderAndCancelReturns()
    {
        StoreShips(Ship("Arrow", 3));
        OpenScreen("Ship-O-Matic");
        Press("Browse Ships");
        // The default ship is listed first and the stored ships follow it.
        Assert.Equal("DefaultShip, Arrow", Rows());
        Press("Back to Ship-O-Matic");
        Find("Build Ship");
        // Browsing with no ship selected leaves module limits on.
        Assert.False(Profiles.ModuleTracker.UnlimitedModules);

        Press("Browse Ships");
        Press("Arrow");
        Assert.Equal("DefaultShip, Arrow on", Rows());
        Assert.Equal("Arrow", NameField());
        // Selecting a ship in the browser lifts the module limits until the builder is left with
        // Done.
        Assert.True(Profiles.ModuleTracker.UnlimitedModules);
        Press("Open the ship in Ship-O-Matic");
        ShipBuilder builder = GameObject.Find("ShipBuilder").GetComponent<ShipBuilder>();
        Assert.True(builder.InBuildMode);
        Assert.Equal("Arrow", builder.Controller.GetCurrentBlueprint().Name);
        Assert.Equal(4, ModuleCount(builder.Controller.GetCurrentBlueprint()));
        // An empty row list means the dialog closed when the ship opened.
        Assert.Equal("", Rows());
        Press("Done");
        EngineHost.Frames(40);
        Find("Build Ship");
        Assert.False(Profiles.ModuleTracker.UnlimitedModules);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void BrowseTakesAnAffordableShipForTheNextLevelAndEditsIt()
    {
        StoreShips(Ship("Greedy", 3));
        OpenScreen("Adventure");
        Press("Select Ship");
        // Greedy has three ModuleJ, one more than a new profile owns, so its row is drawn
        // disabled.
        Assert.Equal("ListItemDisabled", Find("Greedy").Style);
        Assert.False(Find("Pick a ship you can afford to edit").Enabled);
        Press("Greedy");
        Assert.False(Find("Pick a ship you can afford").Enabled);
        Press("Greedy");
        // Neither press on the disabled row picks Greedy for the next level.
        Assert.Null(AutomaticShipLoader.ShipToUseInNextLevel);

        Press("DefaultShip");
        Press("Fly this ship in the next level");
        Assert.Equal("DefaultShip", AutomaticShipLoader.ShipToUseInNextLevel.Name);
        EngineHost.Frames(30);
        Find("Show timer");
        Press("Select Ship");
        Assert.Equal("DefaultShip on, Greedy", Rows());
        Press("Edit the ship in Ship-O-Matic");
        ClickOn("RocketSmall: 1 left");
        // Finds the screen point of grid cell (0, -2), where the RocketSmall is placed.
        Vector3 cell = Camera.main.WorldToScreenPoint(GameObject.Find("Grid").transform.position + ShipBuilderGrid.GetWorldOffset(new Point(0, -2)));
        Assert.True(new Rect(0f, 0f, Screen.width, Screen.height).Contains(new Vector2(cell.x, cell.y)), "The cell is out of view");
        // Screen y counts up from the bottom, so it is flipped before the click.
        Click(cell.x, Screen.height - cell.y);
        Press("Done");
        EngineHost.Frames(40);
        // 7 is the default ship's 6 entries plus the placed RocketSmall.
        Assert.Equal(7, ModuleCount(AutomaticShipLoader.ShipToUseInNextLevel));
        Find("Show timer");
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void DeleteAsksFirstAndSparesTheDefaultShip()
    {
        StoreShips(Ship("Arrow", 1));
        OpenScreen("Ship-O-Matic");
        Press("Browse Ships");
        Press("DefaultShip");
        // Selecting the default ship keeps delete disabled.
        Assert.False(Find("Pick a saved ship to delete").Enabled);
        Press("Arrow");
        Press("Delete the ship");
        Press("No");
        Assert.True(File.Exists("Ships/Arrow.ship"));
        Press("Delete the ship");
        Find("Are you sure you want to delete the ship named 'Arrow'?");
        Press("Yes");
        Assert.False(File.Exists("Ships/Arrow.ship"));
        Assert.Equal("DefaultShip", Rows());
        // No window with an image, such as a ship preview, is left drawn after the deletion.
        Assert.Null(EngineHost.Drawn.Find(c => c.Style == "BoxWindow" && c.Image != null));
        Assert.False(Find("Pick a saved ship to delete").Enabled);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void SaveWritesNewNamesAndOverwritesOnlyAfterYes()
    {
        StoreShips(Ship("Arrow", 1));
        OpenSaveFromBuilder();
        // The save button stays disabled until a name is typed or a saved ship is picked, and the
        // default ship does not count.
        Assert.False(Find("Type a name to save the ship").Enabled);
        Press("DefaultShip");
        Assert.False(Find("Type a name to save the ship").Enabled);
        Press("Arrow");
        Assert.Equal("Arrow", NameField());
        Press("Save the ship under this name");
        Find("Are you sure you want to overwrite the ship named 'Arrow'?");
        Press("No");
        // No keeps the stored Arrow at its cabin plus one ModuleJ.
        Assert.Equal(2, ModuleCount(ShipBlueprint.LoadShip("Arrow")));
        Press("Save the ship under this name");
        Press("Yes");
        // Yes writes the builder's default ship, whose 6 entries replace the old 2.
        Assert.Equal(6, ModuleCount(ShipBlueprint.LoadShip("Arrow")));
        Assert.Equal("", Rows());

        Press("Save");
        TypeInField("Hopper");
        Press("Save the ship under this name");
        Assert.True(File.Exists("Ships/Hopper.ship"));
        ShipBlueprint current = GameObject.Find("ShipBuilder").GetComponent<ShipBuilder>().Controller.GetCurrentBlueprint();
        // After saving, the builder's blueprint carries the new name and is marked saved.
        Assert.True(current.Saved);
        Assert.Equal("Hopper", current.Name);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void TwoSavesUnderTwoNamesKeepBothInTheCloud()
    {
        Steamworks.SteamAPI.RunningForTests = true;
        CloudFile.Initialize();
        OpenSaveFromBuilder();
        TypeInField("Alpha");
        Press("Save the ship under this name");
        Press("Save");
        TypeInField("Beta");
        Press("Save the ship under this name");
        // Both cloud saves are kept, listed after the default ship in the order they were saved.
        Assert.Equal(new[] { "DefaultShip", "Alpha", "Beta" }, ShipBlueprint.LoadShips().Select(s => s.Name));
        Assert.Empty(EngineHost.Errors);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void AnOverwriteTypedInOtherCaseReplacesTheSelectedShip(bool steam)
    {
        Steamworks.SteamAPI.RunningForTests = steam;
        CloudFile.Initialize();
        StoreShips(Ship("Gamma", 1));
        OpenSaveFromBuilder();
        TypeInField("gamma");
        // Typing the name in lower case still selects the stored Gamma row.
        Assert.Equal("DefaultShip, Gamma on", Rows());
        Press("Save the ship under this name");
        Press("Yes");
        // The overwrite keeps the stored spelling "Gamma" and adds no second entry.
        Assert.Equal(new[] { "DefaultShip", "Gamma" }, ShipBlueprint.LoadShips().Select(s => s.Name));
        Assert.Equal(6, ModuleCount(ShipBlueprint.LoadShip("Gamma")));
        Assert.Empty(EngineHost.Errors);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void OnlyTheCloudLimitsTheNumberOfShips(bool steam)
    {
        Steamworks.SteamAPI.RunningForTests = steam;
        CloudFile.Initialize();
        // Together with the default ship there are 66 stored ships before "Extra" is saved.
        StoreShips(Enumerable.Range(0, 65).Select(i => Ship("Ship" + i, 0)).ToArray());
        OpenSaveFromBuilder();
        TypeInField("Extra");
        Press("Save the ship under this name");
        Assert.Equal(steam, EngineHost.Drawn.Exists(c => c.Text == LimitMessage));
        // With Steam the limit dialog blocks the save and the list stays at 66, while without it
        // the save goes through and makes 67.
        Assert.Equal(steam ? 66 : 67, ShipBlueprint.LoadShips().Count);
        Assert.Empty(EngineHost.Errors);
    }
}
