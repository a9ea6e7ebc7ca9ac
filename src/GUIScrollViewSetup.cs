using UnityEngine;

/// <summary>
/// Setup of a scroll view: its area, the content area and the scrollbars.
/// </summary>
[System.Serializable]
public class GUIScrollViewSetup
{
    public AspectRatioPosition Position;
    public AspectRatioPosition ContentPosition;
    public bool AlwaysHorizontal;
    public bool AlwaysVertical;
    public bool AutoResize;
    public GUIStyle HorizontalScrollbarStyle;
    public GUIStyle VerticalScrollbarStyle;
}
