using UnityEngine;

/// <summary>
/// Setup of a level button in the adventure list: its locked style and the overlay drawn over it.
/// </summary>
[System.Serializable]
public class GUILevelItemSetup : GUIBaseSetup
{
    public GUIStyle DisabledStyle;
    public GUIStyle OverlayStyle;
}
