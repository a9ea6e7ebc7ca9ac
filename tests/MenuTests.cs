/*
 * Tests the main menu scene and its GUI widgets. MenuTest starts scene 1 with a selected profile,
 * and EnterMain clicks Start and waits while the camera moves to the main locator. Helpers click
 * 3D menu objects, click along sliders and scrollbars, and check sounds and whether main is drawn.
 * MenuTests covers the way into main and back, the settings window with save, cancel and restart,
 * the quit prompt, and the toggle and text field widgets shown alone in a scene registered for
 * them.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>
/// Starts the player's menu scene with a profile, as the profile dialogs would leave it.
/// </summary>
public abstract class MenuTest : GameTest
{
    protected static void StartMenu(Action profileSetup = null)
    {
        // Profiles are initialized and the setup runs while scene 0 is loaded; the menu scene
        // starts only at the end, after both.
        EngineHost.Start(0);
        Profiles.Initialize();
        // A profile that is already selected, such as one read back after a restart, is kept.
        // Tester is created and selected only when none is selected.
        if (Profiles.SelectedProfile == null) Profiles.CreateProfile("Tester", true);
        if (profileSetup != null) profileSetup();
        Start(1);
    }

    protected static void EnterMain(Action profileSetup = null)
    {
        StartMenu(profileSetup);
        ClickOn("Start");
        // Forty frames cover the camera's move, which reaches the main locator within 35 frames
        // after Start.
        EngineHost.Frames(40);
    }

    /// <summary>
    /// Clicks an object of the 3D menu and shows the next frame.
    /// </summary>
    protected static void ClickObject(string name)
    {
        Rect r;
        // The renderer's world bounds are projected to a screen rectangle. The assertion names the
        // object when the projection reports it out of view, and the click lands at the
        // rectangle's centre.
        Assert.True(EngineHost.ScreenRect(Camera.main, GameObject.Find(name).renderer.bounds, out r), name + " is out of view");
        Click(r.center.x, r.center.y);
        EngineHost.Frame();
    }

    /// <summary>
    /// Clicks the index-th drawn control of the kind at a fraction of its width, as on a slider,
    /// and shows the next frame.
    /// </summary>
    protected static void ClickAlong(string kind, int index, float fraction)
    {
        // The index counts only controls of that kind, in draw order. In the settings window,
        // scrollbar 0 is quality (0 gives Fastest, 0.99 Fantastic) and scrollbar 1 is the
        // resolution. Sliders 0 and 1 set the sound and music levels, so clicks at 0.5 and 0.25
        // save those values.
        Rect r = EngineHost.Drawn.FindAll(c => c.Kind == kind)[index].Rect;
        Click(r.x + fraction * r.width, r.center.y);
        EngineHost.Frame();
    }

    protected static bool Playing(string sound)
    {
        return GameObject.Find(sound).GetComponent<Sound>().IsPlaying;
    }

    protected static bool MainShows()
    {
        // Main counts as shown only when Quit and Settings are both drawn.
        return EngineHost.Drawn.Exists(c => c.Text == "Quit") && EngineHost.Drawn.Exists(c => c.Text == "Settings");
    }
}

public class MenuTests : MenuTest
{
    private class WidgetHost : MonoBehaviour
    {
        /// <summary>
        /// Each GUI pass draws and updates the registered widgets through the manager.
        /// </summary>
        private void OnGUI() { EvtWidgetManager.UpdateGUI(); }
    }

    private static void ShowWidget(IEvtWidget widget)
    {
        // Scene 99 is a bare scene whose only object runs the widget manager's drawing.
        EngineHost.RegisterScene(99, "Widgets", () => new GameObject("Host").AddComponent<WidgetHost>());
        // Clearing first keeps widgets from earlier tests out, so the tests can read the widget as
        // EngineHost.Drawn[0].
        EvtWidgetManager.RemoveAllWidgets();
        EvtWidgetManager.AddWidget(widget);
        Start(99);
    }

    [Fact]
    public void StartLeadsToMainWhileTheCameraMovesToItsLocator()
    {
        StartMenu();
        Assert.True(Playing("Music"));
        ClickOn("Start");
        Assert.True(Playing("AcceptSound"));
        Vector3 main = GameObject.Find("LocatorMain").transform.position;
        EngineHost.Frames(5);
        // Five frames in, the camera is still moving; after 35 it sits exactly on the locator.
        Assert.NotEqual(main, Camera.main.transform.position);
        EngineHost.Frames(30);
        Assert.Equal(main, Camera.main.transform.position);
        Assert.True(MainShows());
        Assert.DoesNotContain(EngineHost.Drawn, c => c.Text == "Start");
        // Comparing only red, green and blue ignores alpha, so faded controls pass while any
        // coloured tint fails.
        Assert.All(EngineHost.Drawn, c => Assert.Equal(Color.white, new Color(c.Tint.r, c.Tint.g, c.Tint.b)));
        Assert.Empty(EngineHost.Errors);
    }

    [Theory]
    [InlineData("Adventure", "Play")]
    [InlineData("Credits", "Back")]
    [InlineData("Ship-O-Matic", "Build Ship")]
    public void MenuObjectsOpenTheirScreensAndBackReturnsToMain(string menuObject, string shown)
    {
        EnterMain();
        // The trailing space keeps one object's name from matching a longer name that starts with
        // it.
        Assert.Contains("object " + menuObject + " ", Program.Screen());
        ClickObject(menuObject);
        Find(shown);
        Assert.False(MainShows());
        Assert.True(Playing("AcceptSound"));

        ClickOn("Back");
        Assert.True(Playing("BackSound"));
        EngineHost.Frames(30);
        Assert.True(MainShows());
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void MenuObjectsDoNothingOutsideMain()
    {
        EnterMain();
        ClickOn("Settings");
        EngineHost.Frames(30);
        // With Settings open, clicking Adventure leaves the settings window in place: Save stays
        // and Play never appears.
        ClickObject("Adventure");
        Find("Save");
        Assert.DoesNotContain(EngineHost.Drawn, c => c.Text == "Play");
    }

    [Fact]
    public void SavedSettingsApplyAndSurviveARestart()
    {
        EnterMain();
        ClickOn("Settings");
        Find("Good");
        Find("1024x768 @ 60Hz");
        // Scrollbar 1 near its end moves the resolution from the default 1024x768 to 1920x1080;
        // scrollbar 0 at its start picks Fastest.
        ClickAlong("Scrollbar", 1, 0.99f);
        Find("1920x1080 @ 60Hz");
        ClickAlong("Scrollbar", 0, 0f);
        ClickAlong("Slider", 0, 0.5f);
        ClickAlong("Slider", 1, 0.25f);
        ClickOn("Run the game on the whole screen");
        ClickOn("Save");
        Assert.True(Playing("SelectSound"));
        Assert.Equal(1920, Screen.width);
        Assert.True(Screen.fullScreen);
        Assert.Equal(QualityLevel.Fastest, QualitySettings.currentLevel);
        Assert.Equal(0.5f, Sound.SoundVolume);
        Assert.Equal("Fastest", PlayerPrefs.GetString("Quality"));
        Assert.Equal(1080, PlayerPrefs.GetInt("ScreenHeight"));
        Assert.Equal(0.25f, PlayerPrefs.GetFloat("MusicLevel"));

        // The saved values come back after Restart, so the resolution applies before Settings is
        // opened again.
        Restart();
        EnterMain();
        Assert.Equal(1920, Screen.width);
        ClickOn("Settings");
        Find("Fastest");
        Find("1920x1080 @ 60Hz");
        Assert.Equal("on", Find("Run the game on the whole screen").Value);

        // The GUI area is scaled onto a smaller screen: main stays whole and Settings reachable.
        ClickAlong("Scrollbar", 1, 0.2f);
        Find("800x600 @ 60Hz");
        ClickOn("Save");
        EngineHost.Frame();
        ClickOn("Back");
        EngineHost.Frames(30);
        Assert.True(MainShows());
        // Every control must lie inside 800x600; a failing control is named by its text.
        Assert.All(EngineHost.Drawn, c => Assert.True(c.Rect.x >= 0 && c.Rect.y >= 0 && c.Rect.xMax <= 800 && c.Rect.yMax <= 600, c.Text));
        ClickOn("Settings");
        Find("800x600 @ 60Hz");
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void CancelPutsTheSavedSettingsBack()
    {
        EnterMain();
        ClickOn("Settings");
        // Quality is moved to Fantastic without saving, and Cancel leaves Good in QualitySettings,
        // in the window and in PlayerPrefs.
        ClickAlong("Scrollbar", 0, 0.99f);
        Find("Fantastic");
        ClickOn("Cancel");
        Assert.True(Playing("BackSound"));
        EngineHost.Frames(30);
        Assert.True(MainShows());
        Assert.Equal(QualityLevel.Good, QualitySettings.currentLevel);
        ClickOn("Settings");
        Find("Good");
        Assert.Equal("Good", PlayerPrefs.GetString("Quality"));
    }

    [Fact]
    public void QuitAsksFirstAndOkEndsTheProgram()
    {
        EnterMain();
        ClickOn("Quit");
        Find("Do you really want to quit?");
        ClickOn("Cancel");
        EngineHost.Frames(30);
        Assert.True(MainShows());
        ClickOn("Quit");
        ClickOn("OK");
        Assert.True(EngineHost.QuitRequested);
    }

    [Fact]
    public void GraphicsSliderStepsInWholeQualityLevels()
    {
        EnterMain();
        ClickOn("Settings");
        ClickAlong("Scrollbar", 0, 0.99f);
        Find("Fantastic");
    }

    [Fact]
    public void ToggleRaisesOnlyWhenClickedWhileEnabled()
    {
        EvtToggle toggle = new EvtToggle { position = new Rect(0, 0, 100, 20) };
        int raised = 0;
        toggle.ValueChanged += (sender, value) => raised++;
        ShowWidget(toggle);
        // Setting toggleValue from code draws "on" but raises no event. A click raises once and
        // flips the value off, and a click while disabled raises nothing.
        toggle.toggleValue = true;
        EngineHost.Frame();
        Assert.Equal("on", EngineHost.Drawn[0].Value);
        Assert.Equal(0, raised);
        Click(10, 10);
        Assert.Equal(1, raised);
        Assert.False(toggle.toggleValue);
        toggle.toggleEnabled = false;
        Click(10, 10);
        Assert.Equal(1, raised);
    }

    [Theory]
    [InlineData(false, -1, false, "a b-12")]
    [InlineData(true, -1, false, "ab12")]
    [InlineData(true, 4, false, "ab")]
    [InlineData(false, -1, true, "")]
    public void TextFieldKeepsToItsRules(bool alphaNumeric, int maxLength, bool readOnly, string expected)
    {
        EvtTextField field = new EvtTextField { position = new Rect(0, 0, 200, 20), basicAlphaNumeric = alphaNumeric, maxLength = maxLength, readOnly = readOnly };
        string changed = "";
        field.TextChanged += (sender, text) => changed = text;
        ShowWidget(field);
        Click(10, 10);
        // The same "a b-12" is typed in every case. With maxLength 4, the expected "ab" fits
        // cutting the input to "a b-" before non-alphanumerics are dropped. A maxLength of -1 sets
        // no limit, and read-only keeps the field empty, so changed stays "".
        EngineHost.Type("a b-12");
        EngineHost.Frames(2);
        Assert.Equal(expected, field.text);
        // The event's text, the field and the drawn text must all agree.
        Assert.Equal(expected, changed);
        Assert.Equal(expected, EngineHost.Drawn[0].Text);
    }
}
