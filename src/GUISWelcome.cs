using UnityEngine;

/// <summary>
/// The welcome screen: the logo and the button that leads on.
/// </summary>
public class GUISWelcome : ScriptableObject
{
    public GUIBaseSetup Logo;
    public GUIBaseSetup Button;
}
