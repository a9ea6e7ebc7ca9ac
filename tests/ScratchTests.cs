using System;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class ScratchTests : GameTest
{
    private readonly ITestOutputHelper output;
    public ScratchTests(ITestOutputHelper output) { this.output = output; }

    [Fact]
    public void Results()
    {
        Start(0);
        Profiles.Initialize();
        Profiles.CreateProfile("Ann", true);
        ResultsScreen.ShowResults(ShipBlueprint.LoadShip("DefaultShip"), 6, 7, 2, 5, new TimeSpan(0, 0, 1, 5, 430));
        EngineHost.Frames(3);
        output.WriteLine(Program.Screen());
        foreach (var e in EngineHost.Errors) output.WriteLine(e.ToString());
    }
}
