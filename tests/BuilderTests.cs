/*
 * Tests of the ship builder, entered either from the main menu's Ship-O-Matic or in a level
 * through EnterBuilderMode. The tests click module buttons, and they click grid cells at screen
 * points that the main camera projects. The grid's modules are compared as sorted "name x,y" text
 * built by Shown and Ship. The tests check undo and redo, refused placements, the lights, ambient
 * and camera restored on leaving, and the ship built when a level's builder is left.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class BuilderTests : DialogTest
{
    /// <summary>
    /// Set by StartLevel or by the menu test; ClickCell, Shown and EnterFromMenu read it, so it
    /// must be set before they run.
    /// </summary>
    private ShipBuilder builder;

    /// <summary>
    /// A new profile (2 ModuleJ, 4 RocketSmall) in a level, whose repair pod holds the builder.
    /// </summary>
    private void StartLevel()
    {
        Profiles.Initialize();
        Profiles.CreateProfile("Pilot", true);
        // Runs scene 2's first frame, so the ShipBuilder object exists when the next line looks it
        // up.
        Start(2);
        builder = GameObject.Find("ShipBuilder").GetComponent<ShipBuilder>();
    }

    /// <summary>
    /// Opens the builder as the menu does: a callback and the main camera's picture as background.
    /// </summary>
    private List<ShipBlueprint> EnterFromMenu(ShipBlueprint ship, bool unlimited)
    {
        // Collects each blueprint the builder passes to the callback, so tests can count how many
        // times it was called and inspect what came back.
        List<ShipBlueprint> done = new List<ShipBlueprint>();
        // The background is rendered from the main camera before the builder opens, and one frame
        // runs so the builder's controls are drawn.
        builder.EnterBuilderMode(done.Add, ship, null, unlimited, builder.RenderBackgroundImage(Camera.main));
        EngineHost.Frame();
        return done;
    }

    /// <summary>
    /// Clicks the middle of the grid cell as the main camera shows it.
    /// </summary>
    private void ClickCell(int x, int y)
    {
        Vector3 screen = Camera.main.WorldToScreenPoint(builder.Grid.transform.position + ShipBuilderGrid.GetWorldOffset(new Point(x, y)));
        // Screen y counts up from the bottom while clicks count down from the top, so it is
        // flipped: on a screen 768 high, screen y 100 is clicked at 668.
        Click(screen.x, Screen.height - screen.y);
    }

    /// <summary>
    /// The modules the grid shows, as "name x,y" in cells, sorted.
    /// </summary>
    private string Shown()
    {
        Transform grid = builder.Grid.transform;
        // Only modules parented to the grid count. Offsets are halved, so cells are 2 world units
        // apart: a module 2 units left of the grid gives "-1,0".
        return string.Join(" ", Object.FindObjectsOfType(typeof(ShipModuleSB)).Cast<ShipModuleSB>()
            .Where(m => m.transform.parent == grid)
            .Select(m => m.gameObject.name + " " + (m.transform.position - grid.position).x / 2 + "," + (m.transform.position - grid.position).y / 2)
            .OrderBy(s => s));
    }

    /// <summary>
    /// The default ship's modules and the given ones, as Shown lists them.
    /// </summary>
    private static string Ship(params string[] added)
    {
        string[] defaultShip = { "Cabin 0,0", "ModuleJ -1,0", "ModuleJ 1,0", "RocketSmall -1,-1", "RocketSmall 0,-1", "RocketSmall 1,-1" };
        // Sorted the same way as Shown, so a ship with the same modules gives an identical string.
        return string.Join(" ", defaultShip.Concat(added).OrderBy(s => s));
    }

    [Fact]
    public void MenuBuildEditsTheDefaultShipAndDoneReturnsToShipOMaticAsItWas()
    {
        EnterMain();
        ClickObject("Ship-O-Matic");
        EngineHost.Frames(40);
        // The camera position and ambient light are taken before building, so the test can check
        // they are restored after Done.
        Vector3 locator = Camera.main.transform.position;
        Color ambient = RenderSettings.ambientLight;
        Light menuLight = GameObject.Find("MenuLight").light, builderLight = GameObject.Find("BuilderLight").light;
        // A disabled light that is not the builder's; leaving must not switch it on.
        Light off = new GameObject("Off").AddComponent<Light>();
        off.enabled = false;
        builder = GameObject.Find("ShipBuilder").GetComponent<ShipBuilder>();
        ClickOn("Build Ship");
        EngineHost.Frame();
        Assert.Equal(Ship(), Shown());
        Assert.Contains("object Background 0,0 1024x768", Program.Screen());
        Assert.True(builderLight.enabled && !menuLight.enabled);
        Assert.Equal(builder.RenderSettings.AmbientLight, RenderSettings.ambientLight);

        ClickOn("RocketSmall: unlimited");
        EngineHost.Frame();
        Assert.Equal("ModuleButtonSelected", Find("RocketSmall: unlimited").Style);
        ClickCell(0, -2);
        ClickOn("ModuleJ: unlimited");
        ClickCell(2, 0);
        // With ModuleJ selected, clicking the rocket's cell removes the rocket, as the next assert
        // shows; Undo restores it, so the removal is one undo step.
        ClickCell(0, -2);
        Assert.Equal(Ship("ModuleJ 2,0"), Shown());
        ClickOn("Undo");
        Assert.Equal(Ship("ModuleJ 2,0", "RocketSmall 0,-2"), Shown());
        ClickOn("Redo");
        EngineHost.Frame();
        Assert.Equal(Ship("ModuleJ 2,0"), Shown());
        Assert.False(Find("Redo").Enabled);

        ClickOn("Done");
        EngineHost.Frames(40);
        Find("Build Ship");
        // After Done and 40 frames, no module is left on the grid, and the lights, ambient,
        // perspective camera, camera position and limited module mode are all back as before.
        Assert.Equal("", Shown());
        Assert.True(menuLight.enabled && !builderLight.enabled && !off.enabled);
        Assert.Equal(ambient, RenderSettings.ambientLight);
        Assert.False(Camera.main.orthographic);
        Assert.Equal(locator, Camera.main.transform.position);
        Assert.False(Profiles.ModuleTracker.UnlimitedModules);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void RepairPodOpensForTheArrivingShipAndBuildsTheEditedShipThere()
    {
        StartLevel();
        List<ShipBlueprint> done = EnterFromMenu(null, false);
        Key(KeyCode.Escape);
        // Escape leaves the builder opened from the menu; the held space key then brings the ship
        // to the repair pod, whose builder is open by the next assert.
        Program.Run("hold space 100");
        Assert.True(builder.InBuildMode);
        Assert.Empty(Object.FindObjectsOfType(typeof(ShipIdentifier)));
        Assert.True(Camera.main.orthographic);
        Assert.Equal(Ship(), Shown());
        Assert.Contains("object Cabin 494.55,366.55 34.91x34.91", Program.Screen());

        // The profile's 4 RocketSmall less the default ship's 3 leaves "1 left"; placing one at
        // 0,-2 takes it to 0.
        ClickOn("RocketSmall: 1 left");
        ClickCell(0, -2);
        Find("RocketSmall: 0 left");
        ClickOn("Done");

        ShipIdentifier ship = (ShipIdentifier)Assert.Single(Object.FindObjectsOfType(typeof(ShipIdentifier)));
        // 7 modules: the default ship's 6 plus the placed rocket.
        Assert.Equal(7, ship.GetComponentsInChildren(typeof(ShipModule)).Length);
        Assert.Equal(new Vector3(0f, 17f, 0f), ship.transform.position);
        Assert.Same(ship.transform, Camera.main.GetComponent<SmoothCameraFollow>().target);
        Assert.False(Camera.main.orthographic);
        Assert.Single(done);
        EngineHost.Frame();
        // One frame later, nothing is drawn, so the builder's GUI is gone.
        Assert.Empty(EngineHost.Drawn);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void LoadedShipKeepsItsNameOnExit()
    {
        StartLevel();
        ShipBlueprint loaded = ShipBlueprint.LoadShip("DefaultShip");
        loaded.Name = "Hopper";
        loaded.Saved = true;
        List<ShipBlueprint> done = EnterFromMenu(loaded, true);
        ClickOn("ModuleJ: unlimited");
        ClickCell(2, 0);
        Key(KeyCode.Escape);
        Assert.Equal("Hopper", Assert.Single(done).Name);
        // The name survives the edit, but the returned ship is no longer marked saved.
        Assert.False(done[0].Saved);
    }

    [Theory]
    [InlineData("RocketSmall", 1, 0)]
    [InlineData("RocketSmall", 3, 3)]
    [InlineData("ModuleJ", 0, -2)]
    public void PlacementIsRefusedOnATakenDetachedOrUnaffordableCell(string module, int x, int y)
    {
        StartLevel();
        EnterFromMenu(null, false);
        Assert.False(builder.Controller.AddModule(new ShipModuleBlueprint("Standard", module), new Point(x, y)));
        // With no module button chosen, a click on the cabin changes nothing and records no undo
        // step.
        ClickCell(0, 0);
        Assert.Equal(Ship(), Shown());
        Assert.False(Find("Undo").Enabled);
    }

    [Fact]
    public void NewEditAfterUndoDropsTheRedo()
    {
        StartLevel();
        EnterFromMenu(null, true);
        ClickOn("ModuleJ: unlimited");
        ClickCell(2, 0);
        ClickCell(3, 0);
        ClickOn("Undo");
        // A new placement after Undo clears the redo step for 3,0; two Undos then return the grid
        // to the default ship.
        ClickCell(-2, 0);
        Assert.False(Find("Redo").Enabled);
        Assert.Equal(Ship("ModuleJ -2,0", "ModuleJ 2,0"), Shown());
        ClickOn("Undo");
        ClickOn("Undo");
        EngineHost.Frame();
        Assert.Equal(Ship(), Shown());
        Assert.False(Find("Undo").Enabled);
    }
}
