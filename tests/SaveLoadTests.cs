using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class SaveLoadTests : DialogTest
{
    private const string LimitMessage = "Can't create a new ship file.\nThe ship limit is reached.";

    /// <summary>
    /// A cabin with the given number of ModuleJ; a new profile affords two.
    /// </summary>
    private static ShipBlueprint Ship(string name, int modules)
    {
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
        ShipBlueprint.LoadShips();
        foreach (ShipBlueprint ship in ships) ShipBlueprint.SaveShip(ship);
    }

    private static void OpenScreen(string sign)
    {
        EnterMain();
        ClickObject(sign);
        EngineHost.Frames(40);
    }

    private static SaveLoadDialog ShowSave(ShipBlueprint ship, Action<string> saved)
    {
        SaveLoadDialog dialog = new SaveLoadDialog();
        dialog.OnShipSaved += saved;
        dialog.ShowSaveDialog(GameObject.Find("ShipBuilder").GetComponent<ShipBuilder>(), ship);
        EngineHost.Frame();
        return dialog;
    }

    /// <summary>
    /// The save button; its tooltip keeps the disabled text after a new name is typed.
    /// </summary>
    private static void PressSave()
    {
        Rect r = EngineHost.Drawn.Find(c => c.Style == "ButtonOK").Rect;
        Click(r.center.x, r.center.y);
        EngineHost.Frame();
    }

    private static string NameField()
    {
        return EngineHost.Drawn.Find(c => c.Kind == "TextField").Text;
    }

    [Fact]
    public void LoadListsEveryShipWithUnlimitedModulesAndCancelReturns()
    {
        StoreShips(Ship("Arrow", 3));
        OpenScreen("Ship-O-Matic");
        Press("Browse Ships");
        Assert.Equal("DefaultShip, Arrow", Rows());
        Assert.True(Profiles.ModuleTracker.UnlimitedModules);
        Press("Arrow");
        Assert.Equal("DefaultShip, Arrow on", Rows());
        Assert.Equal("Arrow", NameField());
        Assert.True(Find("Open the ship in Ship-O-Matic").Enabled);
        Press("Back to Ship-O-Matic");
        Assert.False(Profiles.ModuleTracker.UnlimitedModules);
        Find("Build Ship");
        Assert.Equal("", Rows());
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void BrowseTakesAnAffordableShipForTheNextLevelOnly()
    {
        StoreShips(Ship("Greedy", 3));
        OpenScreen("Adventure");
        Press("Select Ship");
        Assert.Equal("ListItemDisabled", Find("Greedy").Style);
        Press("Greedy");
        Assert.False(Find("Pick a ship you can afford").Enabled);
        ClickOn("Greedy");
        Press("Greedy");
        Assert.Null(AutomaticShipLoader.ShipToUseInNextLevel);

        Press("DefaultShip");
        Press("Fly this ship in the next level");
        Assert.Equal("DefaultShip", AutomaticShipLoader.ShipToUseInNextLevel.Name);
        Press("Select Ship");
        Assert.Equal("DefaultShip on, Greedy", Rows());
        Assert.True(Find("Edit the ship in Ship-O-Matic").Enabled);
        Press("Back to the levels");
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
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void SaveWritesNewNamesAndOverwritesOnlyAfterYes()
    {
        StoreShips(Ship("Arrow", 1));
        EnterMain();
        string saved = null;
        ShowSave(Ship(null, 2), name => saved = name);
        Assert.False(Find("Type a name to save the ship").Enabled);
        Press("DefaultShip");
        Assert.False(Find("Type a name to save the ship").Enabled);
        Press("Arrow");
        Assert.Equal("Arrow", NameField());
        PressSave();
        Find("Are you sure you want to overwrite the ship named 'Arrow'?");
        Press("No");
        Assert.Equal(2, ShipBlueprint.LoadShip("Arrow").Cast<object>().Count());
        PressSave();
        Press("Yes");
        Assert.Equal(3, ShipBlueprint.LoadShip("Arrow").Cast<object>().Count());
        Assert.Equal("Arrow", saved);
        Assert.Equal("", Rows());

        ShowSave(Ship(null, 0), name => saved = name);
        TypeInField("Hopper");
        PressSave();
        Assert.Equal("Hopper", saved);
        Assert.True(File.Exists("Ships/Hopper.ship"));
        Assert.Empty(EngineHost.Errors);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void OnlyTheCloudLimitsTheNumberOfShips(bool steam)
    {
        Steamworks.SteamAPI.RunningForTests = steam;
        CloudFile.Initialize();
        StoreShips(Enumerable.Range(0, 65).Select(i => Ship("Ship" + i, 0)).ToArray());
        EnterMain();
        ShowSave(Ship(null, 1), name => { });
        TypeInField("Extra");
        PressSave();
        Assert.Equal(steam, EngineHost.Drawn.Exists(c => c.Text == LimitMessage));
        Assert.Equal(steam ? 66 : 67, ShipBlueprint.LoadShips().Count);
        Assert.Empty(EngineHost.Errors);
    }
}
