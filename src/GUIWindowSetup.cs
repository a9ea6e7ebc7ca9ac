using UnityEngine;

/// <summary>
/// Setup of a menu window.
/// </summary>
[System.Serializable]
public class GUIWindowSetup
{
    public AspectRatioPosition Position;
    public GUIStyle Style;
    public GUIContent Content;
    public bool Movable;
}
