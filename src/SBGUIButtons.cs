using UnityEngine;

/// <summary>
/// Where the ship builder's buttons are drawn: the command buttons relative to the top panel, and
/// the size and spacing of the toolbox's module buttons.
/// </summary>
[System.Serializable]
public class SBGUIButtons
{
    public Rect Undo;
    public Rect Redo;
    public Rect Save;
    public Rect Done;
    public Vector2 ModuleButtonSize;
    public float ModuleButtonSpacing;
}
