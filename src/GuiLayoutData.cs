using UnityEngine;

/// <summary>
/// Where a ship builder panel is drawn: the panels in screen pixels, the toolbox relative to the
/// left panel.
/// </summary>
[System.Serializable]
public class GuiLayoutData
{
    public Rect Position;
}
