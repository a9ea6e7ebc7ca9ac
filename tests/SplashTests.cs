/*
 * Starts the game with a saved screen size of 800 by 600 and checks that the splash shows only the
 * logo, full screen and fully opaque, and that a key press then leads into level 1, the menu.
 */
using UnityEngine;
using Xunit;

public class SplashTests : GameTest
{
    [Fact]
    public void KeyAfterSkipDelayFadesOutIntoTheMenuWithTheSavedScreenSize()
    {
        PlayerPrefs.SetInt("ScreenWidth", 800);
        PlayerPrefs.SetInt("ScreenHeight", 600);
        Start(0);
        Assert.Equal(800, Screen.width);

        // After 70 frames the logo has fully faded in and a key press can skip it.
        EngineHost.Frames(70);
        DrawnControl logo = Assert.Single(EngineHost.Drawn);
        Assert.Equal("Logo", logo.Image);
        Assert.Equal(new Rect(0, 0, 800, 600), logo.Rect);
        Assert.Equal(1f, logo.Alpha);

        Key(KeyCode.Space);
        EngineHost.Frames(30);
        // 30 frames after Space, the fade out has finished and level 1 is loaded.
        Assert.Equal(1, Application.loadedLevel);
        Assert.Empty(EngineHost.Errors);
    }
}
