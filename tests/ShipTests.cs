/*
 * Checks the ship blueprint itself: save, load and delete with and without Steam, how equality is
 * judged, how a blueprint is assembled into scene objects, how a preview is rendered, and which
 * modules a new profile starts with. The tests build their blueprints with Ship and read them back
 * with Modules, without using the menus.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class ShipTests : GameTest
{
    private static ShipBlueprint Ship(string name, params string[] modules)
    {
        ShipBlueprint ship = ShipBlueprint.CreateFromScratch(new ShipModuleBlueprint("Standard", "Cabin"));
        for (int i = 0; i < modules.Length; i++)
        {
            // Every added module is rotated 90 degrees and bound to "space", one cell further
            // right per module, so the round trip can check that both survive.
            ship.AddModule(new ShipModuleBlueprint("Standard", modules[i], "space", Rotation45.Degrees90), new Point(i + 1, 0));
        }
        ship.Name = name;
        return ship;
    }

    private static List<ShipBlueprint.ModuleBlueprint> Modules(ShipBlueprint ship)
    {
        return ship.Cast<ShipBlueprint.ModuleBlueprint>().ToList();
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void SavedShipsRoundTripAndDeleteInFilesAndInTheCloud(bool steam)
    {
        Steamworks.SteamAPI.RunningForTests = steam;
        CloudFile.Initialize();
        ShipBlueprint.LoadShips();
        ShipBlueprint ship = Ship("Hopper", "RocketSmall", "ModuleJ");
        ShipBlueprint.SaveShip(ship);
        // With Steam the ship goes to the cloud and no local file is written.
        Assert.Equal(!steam, File.Exists("Ships/Hopper.ship"));

        ShipBlueprint loaded = ShipBlueprint.LoadShip("Hopper");
        Assert.True(((IEquatable<ShipBlueprint>)ship).Equals(loaded));
        // Index 1 holds an added module, because the cabin is built without this rotation and
        // binding.
        Assert.Equal(Rotation45.Degrees90, Modules(loaded)[1].Blueprint.Rotation);
        Assert.Equal("space", Modules(loaded)[1].Blueprint.KeyBinding);

        ShipBlueprint.DeleteShip("Hopper");
        // After the delete only the default ship remains.
        Assert.Single(ShipBlueprint.LoadShips());
        // A name that differs from the default ship only in case is refused with an exception.
        Assert.Throws<UnauthorizedAccessException>(() => ShipBlueprint.SaveShip(Ship("defaultSHIP")));
    }

    [Fact]
    public void AssemblerBuildsOneModuleAPerEntryLiftedOntoTheGivenHeight()
    {
        Start(0);
        ShipIdentifier ship = ShipAssembler.CreateShip(ShipBlueprint.LoadShip("DefaultShip"), new Vector3(5f, 10f, 3f));
        ShipModule[] modules = ship.GetComponentsInChildren(typeof(ShipModule)).Cast<ShipModule>().ToArray();
        Assert.Equal(6, modules.Length);
        // The rockets one cell down reach 3 units below the root, so the ship is lifted by 3.
        Assert.Equal(3f, ship.OffsetY, 3);
        // The ship keeps x from the given position, rises by the offset from 10 to 13, and has z
        // forced to 0.
        Assert.Equal(new Vector3(5f, 13f, 0f), ship.transform.position);
        // The sixth module sits 2 units right of the root and 2 below it, at 13 - 2 = 11.
        Assert.Equal(new Vector3(7f, 11f, 0f), modules[5].transform.position);
        Assert.Equal("right", modules[5].KeyBinding);
        Assert.Equal("DefaultShip", ship.Blueprint.Name);
        Assert.Equal(4.5f, ship.rigidbody.mass, 3);

        float offset;
        // The start effect version builds the same shape and offset, but without a ShipIdentifier.
        GameObject effect = ShipAssembler.CreateShipForStartEffect(ShipBlueprint.LoadShip("DefaultShip"), Vector3.zero, out offset);
        Assert.Null(effect.GetComponent<ShipIdentifier>());
        Assert.Equal(3f, offset, 3);
    }

    [Fact]
    public void NewProfileTracksItsDefaultModules()
    {
        Start(0);
        Profiles.Initialize();
        Profiles.CreateProfile("Ann", true);
        List<ShipBuilderModuleTracker.Module> modules = Profiles.GetAvailableModules();
        // A new profile starts with 2 ModuleJ and 4 RocketSmall.
        Assert.Equal(new[] { "ModuleJ:2", "RocketSmall:4" }, modules.Select(m => m.ShipModule.Blueprint.Name + ":" + m.Count));
        Assert.All(modules, m => Assert.Same(Profiles.ModuleTrackerFolder.transform, m.ShipModule.transform.parent));
    }

    [Fact]
    public void ShipPreviewRecordsTheShipsModules()
    {
        Start(0);
        GameObject cameraObject = new GameObject("PreviewCamera");
        Camera camera = cameraObject.AddComponent<Camera>();
        camera.enabled = false;
        RenderTexture texture = new RenderTexture(200, 100, 24);
        ShipPreview.RenderShipPreview(texture, camera, Ship("Duo", "ModuleI"), new Vector3(0f, 0f, 100f));
        // Sorting makes the check independent of the order the clones were rendered in.
        Assert.Equal(new[] { "Cabin(Clone)", "ModuleI(Clone)" }, texture.Rendered.OrderBy(n => n));
        // Rendering the preview leaves no ShipModule in the scene.
        Assert.Empty(UnityEngine.Object.FindObjectsOfType(typeof(ShipModule)));
    }

    [Fact]
    public void EqualityFollowsOrderWhileIsSameShipDoesNot()
    {
        ShipBlueprint a = Ship("A", "ModuleI", "ModuleJ");
        ShipBlueprint b = ShipBlueprint.CreateFromScratch(new ShipModuleBlueprint("Standard", "Cabin"));
        // b has a's cells and rotation, but its modules are added in reverse order and have an
        // empty key binding.
        b.AddModule(new ShipModuleBlueprint("Standard", "ModuleJ", "", Rotation45.Degrees90), new Point(2, 0));
        b.AddModule(new ShipModuleBlueprint("Standard", "ModuleI", "", Rotation45.Degrees90), new Point(1, 0));
        Assert.False(((IEquatable<ShipBlueprint>)a).Equals(b));
        // IsSameShip accepts b anyway, so it ignores both the order and the key binding in this
        // case.
        Assert.True(ShipBlueprint.IsSameShip(a, b));
        Assert.False(ShipBlueprint.IsSameShip(a, Ship("C", "ModuleI", "ModuleL")));
        Assert.True(ShipBlueprint.IsSameShip(null, null));
    }
}
