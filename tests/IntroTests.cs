/*
 * Drives the level intro scene through the test host. StartIntro opens it for a level index, Text
 * reads the typed line by its style, IntroSound reads the scene's sound, and Continue leaves it
 * for the level. The tests check the typing pace and its sounds, the Escape skip, the loading
 * screen after a key, and the heading's opacity on a second intro. A level index shows the chapter
 * one below it: index 3 shows "Chapter 2" with the image "Level2" and loads "Level_2_Art".
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class IntroTests : GameTest
{
    private static void StartIntro(int levelIndex)
    {
        EngineHost.Start(0);
        LevelIntroText.ShowIntro(levelIndex);
        // Two frames let the intro scene load before its name is checked.
        EngineHost.Frames(2);
        Assert.Equal("LevelIntroText", Application.loadedLevelName);
    }

    private static string Text()
    {
        // List.Find yields null when no control has this style, so a missing intro text fails here
        // with a null reference.
        return EngineHost.Drawn.Find(c => c.Style == "LevelIntroText").Text;
    }

    private static Sound IntroSound()
    {
        return GameObject.Find("LevelIntroText").GetComponent<Sound>();
    }

    /// <summary>
    /// Presses a key once the text is done and runs frames until the level loads; returns the
    /// intro's last frame.
    /// </summary>
    private static List<DrawnControl> Continue()
    {
        Key(KeyCode.Space);
        // The cap of 100 frames ends the loop if the level never loads; the caller's scene-name
        // assertion then fails instead of the test hanging.
        for (int i = 0; i < 100 && Application.loadedLevelName == "LevelIntroText"; i++)
        {
            EngineHost.Frame();
        }
        return EngineHost.Drawn;
    }

    [Fact]
    public void IntroTypesToItsEndAndAKeyLoadsTheLevelBehindALoadingBar()
    {
        StartIntro(3);
        Find("Chapter 2");
        Assert.Contains(EngineHost.Drawn, c => c.Image == "Level2");
        // Lengths count the underscore that trails the letters while typing: "T_" is one letter,
        // and 20 ending in "_" is nineteen.
        Assert.Equal("T_", Text());
        Assert.True(IntroSound().IsPlaying);
        Assert.Equal("Letter", IntroSound().ClipList[0].name);

        EngineHost.Frames(30);
        Assert.Equal(12, Text().Length);
        // Holding a key speeds the typing and swaps the clip to FastForward; the prompt to
        // continue stays hidden while text is still coming.
        EngineHost.Hold(KeyCode.A, 10);
        EngineHost.Frames(10);
        Assert.Equal(20, Text().Length);
        Assert.EndsWith("_", Text());
        Assert.Equal("FastForward", IntroSound().ClipList[0].name);
        Assert.DoesNotContain(EngineHost.Drawn, c => c.Text == "Press any key to continue...");

        EngineHost.Frames(120);
        // The finished text no longer has the trailing underscore.
        Assert.Equal("The way down is narrow.\nEvery scratch costs you a part.", Text());
        Find("Press any key to continue...");
        List<DrawnControl> loading = Continue();
        Assert.Equal("Level_2_Art", Application.loadedLevelName);
        Assert.Contains(loading, c => c.Text == "Loading");
        DrawnControl bar = loading.Find(c => c.Kind == "Texture");
        Assert.Equal("Loading1", bar.Image);
        // The bar is centred on a 1024x768 screen.
        Assert.Equal(new Vector2(512, 384), bar.Rect.center);
        Assert.Empty(EngineHost.Errors);
    }

    [Theory]
    [InlineData(2, "Chapter 1", "The old mine is quiet.\nYour first ship waits at the shaft.\nTake it for a short flight.", "Level_1_Art")]
    [InlineData(15, "Chapter 14", "The surface is near.\nOne last flight home.", "Level_14_Art")]
    public void EscapeShowsTheWholeTextOfTheLevelsIntro(int levelIndex, string heading, string text, string level)
    {
        StartIntro(levelIndex);
        Key(KeyCode.Escape);
        EngineHost.Frame();
        Find(heading);
        Assert.Equal(text, Text());
        Find("Press any key to continue...");
        Continue();
        Assert.Equal(level, Application.loadedLevelName);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void SecondIntroOfTheSessionDrawsItsHeadingOpaque()
    {
        StartIntro(3);
        Key(KeyCode.Escape);
        Continue();
        LevelIntroText.ShowIntro(4);
        EngineHost.Frames(2);
        // ShowIntro(4) shows Chapter 3, and after two frames its heading is already fully opaque.
        Assert.Equal(1f, Find("Chapter 3").Alpha);
    }
}
