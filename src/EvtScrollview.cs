/*
 * A scroll view container that draws its children inside a scrollable content rect and keeps the
 * scroll position between frames. With autoResize, each draw grows the content rect to reach every
 * child's far edge.
 */
using UnityEngine;

/// <summary>
/// A scroll view over contentRect; with autoResize the content rect grows to hold every child.
/// </summary>
public class EvtScrollview : EvtContainer
{
    #region Fields

    public Rect contentRect;
    public Vector2 scrollPosition;
    public bool autoResize;
    public bool alwaysShowHorizontal;
    public bool alwaysShowVertical;
    public GUIStyle horizontalScrollbar;
    public GUIStyle verticalScrollbar;

    #endregion

    public void AddWidget(IEvtWidget widget)
    {
        AddChild(widget);
    }

    public void RemoveWidget(IEvtWidget widget)
    {
        RemoveChild(widget);
    }

    public override void Draw()
    {
        if (autoResize)
        {
            foreach (IEvtWidget child in children)
            {
                // The rect only grows, never shrinks. With contentRect.x 0, width 100 and a child
                // whose xMax is 250, the width becomes 250.
                contentRect.width = Mathf.Max(contentRect.width, child.position.xMax - contentRect.x);
                contentRect.height = Mathf.Max(contentRect.height, child.position.yMax - contentRect.y);
            }
        }
        // Storing the returned position keeps a drag or wheel scroll for the next frame.
        scrollPosition = GUI.BeginScrollView(position, scrollPosition, contentRect, alwaysShowHorizontal, alwaysShowVertical,
            horizontalScrollbar ?? GUI.skin.horizontalScrollbar, verticalScrollbar ?? GUI.skin.verticalScrollbar);
        DrawChildren();
        GUI.EndScrollView();
    }
}
