using UnityEngine;

/// <summary>
/// The main screen's buttons.
/// </summary>
public class GUISScreen : ScriptableObject
{
    public GUIBaseSetup ExitButton;
    public GUIBaseSetup SettingsButton;
}
