using UnityEngine;
using Xunit;

/// <summary>
/// Starts the player's menu scene with a profile, as the profile dialogs would leave it.
/// </summary>
public abstract class MenuTest : GameTest
{
    protected static void StartMenu()
    {
        EngineHost.Start(0);
        Profiles.Initialize();
        Profiles.CreateProfile("Tester", true);
        Start(1);
    }

    protected static void EnterMain()
    {
        StartMenu();
        ClickOn("Start");
        EngineHost.Frames(40);
    }

    protected static void ClickObject(string name)
    {
        Rect r;
        Assert.True(EngineHost.ScreenRect(Camera.main, GameObject.Find(name).renderer.bounds, out r), name + " is out of view");
        Click(r.center.x, r.center.y);
    }

    protected static bool Playing(string sound)
    {
        return GameObject.Find(sound).GetComponent<Sound>().IsPlaying;
    }
}

public class MenuTests : MenuTest
{
    [Fact]
    public void StartLeadsToMainWhileTheCameraMovesToItsLocator()
    {
        StartMenu();
        Assert.True(Playing("Music"));
        ClickOn("Start");
        Assert.True(Playing("AcceptSound"));
        Vector3 main = GameObject.Find("LocatorMain").transform.position;
        EngineHost.Frames(5);
        Assert.NotEqual(main, Camera.main.transform.position);
        EngineHost.Frames(30);
        Assert.Equal(main, Camera.main.transform.position);
        Find("Quit");
        Find("Settings");
        Assert.DoesNotContain(EngineHost.Drawn, c => c.Text == "Start");
        Assert.Contains("object Adventure", Program.Screen());
        Assert.Empty(EngineHost.Errors);
    }
}
