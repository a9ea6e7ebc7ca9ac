using UnityEngine;

/// <summary>
/// Where a ship builder panel is drawn.
/// </summary>
[System.Serializable]
public class GuiLayoutData
{
    public Rect Position;
}
