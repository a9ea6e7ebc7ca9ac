using UnityEngine;

/// <summary>
/// The credits screen.
/// </summary>
public class GUISCredits : ScriptableObject
{
    public GUIBaseSetup BackButton;
}
