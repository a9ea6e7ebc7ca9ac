using UnityEngine;

/// <summary>
/// Setup of a label, button or toggle in a menu screen.
/// </summary>
[System.Serializable]
public class GUIBaseSetup
{
    public GUIContent Content;
    public AspectRatioPosition Position;
    public GUIStyle Style;
}
