/*
 * Tests the level scene with a ship built by the automatic loader. StartLevel makes a new profile,
 * sets the chosen ship and starts scene 2, and Ship finds the one built ship. The tests cover
 * where the ship is placed and that the camera follows it, thrust with its particles, sound and
 * the shared ship light, a crate restored by its memento, the assembler's height offset, rocket
 * key bindings, and the cursor after the pod's builder.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelTests : GameTest
{
    /// <summary>
    /// Level 1 for a new profile, whose module tracker the pod's ship builder reads, with the
    /// ship chosen for it (selecting the profile clears the choice).
    /// </summary>
    private static void StartLevel(ShipBlueprint chosen = null)
    {
        Profiles.Initialize();
        Profiles.CreateProfile("Pilot", true);
        AutomaticShipLoader.ShipToUseInNextLevel = chosen;
        Start(2);
    }

    private static ShipIdentifier Ship()
    {
        // Assert.Single fails when there is no ship or more than one, so every use also checks
        // that exactly one was built.
        return (ShipIdentifier)Assert.Single(Object.FindObjectsOfType(typeof(ShipIdentifier)));
    }

    /// <summary>
    /// A cabin with one module of the name below it.
    /// </summary>
    private static ShipBlueprint Chosen(string module, string keyBinding)
    {
        // The named module goes at (0, -1), one cell below the cabin, so the built ship has two
        // ShipModule parts. An empty keyBinding leaves the key to the module's prefab, as the
        // rocket test shows.
        ShipBlueprint ship = ShipBlueprint.CreateFromScratch(new ShipModuleBlueprint("Standard", "Cabin"));
        ship.AddModule(new ShipModuleBlueprint("Standard", module, keyBinding, Rotation45.Degrees0), new Point(0, -1));
        ship.Name = "Chosen";
        return ship;
    }

    [Fact]
    public void ChosenShipIsBuiltAtTheLoaderFollowedByTheCameraAndKeptForTheNextStart()
    {
        StartLevel(Chosen("ModuleI", ""));
        Assert.Equal("Chosen", Ship().Blueprint.Name);
        Assert.Equal(2, Ship().GetComponentsInChildren(typeof(ShipModule)).Length);
        Assert.Equal(new Vector3(0f, 3f, 0f), Ship().transform.position);
        Assert.Same(Ship().transform, Camera.main.GetComponent<SmoothCameraFollow>().target);
        EngineHost.Frames(200);
        // With precision 1 the camera's height must round to 3.0 at one decimal place after 200
        // frames.
        Assert.Equal(3f, Camera.main.transform.position.y, 1);

        // Reloading the level shows that a level load alone does not clear the chosen ship.
        Application.LoadLevel(2);
        EngineHost.Frame();
        Assert.Equal("Chosen", Ship().Blueprint.Name);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void HeldKeyPushesTheShipUpAndLightsItReleaseFadesTheSoundAndTheLight()
    {
        Sound.SoundVolume = 0.5f;
        StartLevel();
        // Single picks the thruster at local x 0 and fails if none or several sit there.
        Thruster middle = Ship().GetComponentsInChildren(typeof(Thruster)).Cast<Thruster>().Single(t => t.transform.localPosition.x == 0f);
        Light light = GameObject.Find("ShipLight").light;

        Program.Run("hold space 30");
        // The push is straight up: x stays exactly 0 while y rises past 3.5 from its start at 3.
        Assert.True(Ship().transform.position.y > 3.5f);
        Assert.Equal(0f, Ship().transform.position.x);
        Assert.True(middle.emitter.emit);
        Assert.True(middle.audio.isPlaying);
        // The thruster's volume is checked to three places, with the global sound volume set to
        // 0.5 before the level starts.
        Assert.Equal(0.4f, middle.audio.volume, 3);
        Assert.True(light.enabled);
        float lit = light.intensity;
        Assert.True(lit > 0f);

        // Ten frames after the hold, emission and sound have stopped and the light has dimmed;
        // sixty frames later it is switched off.
        EngineHost.Frames(10);
        Assert.False(middle.emitter.emit);
        Assert.False(middle.audio.isPlaying);
        Assert.True(light.intensity < lit);
        EngineHost.Frames(60);
        Assert.False(light.enabled);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void BreakableIsRestoredByItsMemento()
    {
        StartLevel();
        GameObject crate = GameObject.Find("Crate");
        Breakable breakable = crate.GetComponent<Breakable>();
        // Every field below is set away from the value the memento restores, so each assertion
        // shows that this field was reloaded.
        crate.transform.position = new Vector3(3f, -4f, 0f);
        crate.transform.localScale = Vector3.zero;
        breakable.notYetCollided = false;
        breakable.impactForceThreshold = 1f;
        breakable.breakableMethod = Breakable.BreakableMethod.Shrink;
        breakable.desiredSize = Vector3.zero;

        crate.GetComponent<BreakableMemento>().LoadMemento();
        Assert.Equal(new Vector3(8f, 1f, 0f), crate.transform.position);
        Assert.Equal(Vector3.one, crate.transform.localScale);
        Assert.True(breakable.notYetCollided);
        Assert.Equal(10f, breakable.impactForceThreshold);
        Assert.Equal(Breakable.BreakableMethod.Destroy, breakable.breakableMethod);
        Assert.Equal(Vector3.one, breakable.desiredSize);
    }

    [Theory]
    [InlineData(true, -1f, 3f)]
    [InlineData(false, -1f, 3f)]
    [InlineData(true, 5f, 0f)]
    public void HeightOffsetReachesTheLowestRendererOfTheModuleOrItsChildren(bool ownRenderer, float y, float offset)
    {
        ShipModule module = new GameObject("Module").AddComponent<ShipModule>();
        GameObject holder = module.gameObject;
        if (!ownRenderer)
        {
            holder = new GameObject("Part");
            holder.transform.parent = module.transform;
        }
        // With a renderer 4 high, the expected offsets fit a bottom 2 below the module. At y −1
        // the bottom is at −3 and 3 lifts it to 0, whether the renderer is on the module or on a
        // child; at y 5 the bottom is at 3, already above, and the offset is 0.
        holder.AddComponent<Renderer>().size = new Vector3(2f, 4f, 1f);
        module.transform.position = new Vector3(0f, y, 0f);
        Assert.Equal(offset, ShipAssembler.GetHeightOffset(0f, new List<ShipModule> { module }), 3);
    }

    [Theory]
    [InlineData("", "space", true)]
    [InlineData("", "left", false)]
    [InlineData("left", "left", true)]
    [InlineData("left", "space", false)]
    public void RocketFiresOnTheBlueprintsKeyElseOnThePrefabs(string keyBinding, string held, bool moves)
    {
        // Per the data, the prefab's rocket key is space: an empty binding fires on space only,
        // and "left" replaces it, firing on left and not on space.
        StartLevel(Chosen("RocketSmall", keyBinding));
        Program.Run("hold " + held + " 10");
        // A rocket that fires lifts the ship above its starting height of 3.
        Assert.Equal(moves, Ship().transform.position.y > 3f);
    }

    [Theory]
    [InlineData(0f, 0f, false)]
    [InlineData(0.0001f, 0f, true)]
    [InlineData(0.25f, 0.5f, true)]
    public void ShipLightIsOffOnlyWhenTheLevelsSumToZero(float first, float second, bool on)
    {
        StartLevel();
        ShipLight shipLight = ShipLight.Instance;
        Component a = new GameObject("A").transform, b = new GameObject("B").transform;
        // The second SetLight for a replaces its earlier 5, so the intensity is first + second.
        // 0.25 and 0.5 give 0.75, 0.0001 alone still lights the ship, and only 0 and 0 turn it
        // off.
        shipLight.SetLight(a, 5f);
        shipLight.SetLight(a, first);
        shipLight.SetLight(b, second);
        EngineHost.Frame();
        Assert.Equal(on, shipLight.light.enabled);
        if (on)
        {
            Assert.Equal(first + second, shipLight.light.intensity, 5);
        }
    }

    [Fact]
    public void AfterThePodAndDoneTheLightIsOffUntilARocketFires()
    {
        StartLevel();
        Light light = GameObject.Find("ShipLight").light;
        // Space is held for 100 frames and Done is clicked to leave the pod's builder; after that
        // the light stays off until a rocket fires.
        Program.Run("hold space 100");
        ClickOn("Done");
        EngineHost.Frame();
        Assert.False(light.enabled);
        Program.Run("hold space 5");
        Assert.True(light.enabled);
    }

    [Fact]
    public void CursorIsHiddenInTheLevelAfterThePodsBuilderAndShownInTheMenu()
    {
        StartLevel();
        Program.Run("hold space 100");
        ClickOn("Done");
        Assert.False(Screen.showCursor);
        // Scene 1 is the menu, where the cursor shows again.
        Application.LoadLevel(1);
        EngineHost.Frames(2);
        Assert.True(Screen.showCursor);
    }
}
