/*
 * Asset with the place, style and content of each control in the settings window; each slider and
 * the full screen checkbox has its own label setup, and the graphics and screen sliders also have
 * a result label.
 */
using UnityEngine;

/// <summary>
/// The settings window: graphics quality, screen resolution, volumes, full screen and profiles.
/// </summary>
public class GUISSettings : ScriptableObject
{
    public GUIWindowSetup Window;
    public GUIBaseSetup SettingsLabel;
    public GUIBaseSetup ProfilesLabel;
    public GUIBaseSetup BackButton;
    public GUIBaseSetup ProfileButton;
    public GUIBaseSetup CancelButton;
    public GUIBaseSetup SaveButton;
    public GUIBaseSetup GraphicsLabel;
    public GUIBaseSetup GraphicsResult;
    /// <summary>
    /// Graphics quality and screen resolution use sliders for whole numbers, while the sound and
    /// music volumes below use sliders for floats.
    /// </summary>
    public GUIDiscreteSliderSetup GraphicsSlider;
    public GUIBaseSetup ScreenLabel;
    public GUIBaseSetup ScreenResult;
    public GUIDiscreteSliderSetup ScreenSlider;
    public GUIBaseSetup SoundLabel;
    public GUISliderSetup SoundSlider;
    public GUIBaseSetup MusicLabel;
    public GUISliderSetup MusicSlider;
    public GUIBaseSetup FullscreenLabel;
    public GUIBaseSetup FullscreenCheckbox;
}
