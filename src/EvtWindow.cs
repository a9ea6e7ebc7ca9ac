using UnityEngine;

/// <summary>
/// A window: its frame in WindowStyle with TitleContent, and its widgets placed relative to it.
/// </summary>
public class EvtWindow : EvtContainer
{
    public GUIStyle WindowStyle;
    public GUIContent TitleContent = new GUIContent();
    public bool Movable;

    public void AddWidget(IEvtWidget widget)
    {
        AddChild(widget);
    }

    public void RemoveWidget(IEvtWidget widget)
    {
        RemoveChild(widget);
    }

    /// <summary>
    /// Puts the window in front, so it takes clicks before the other widgets.
    /// </summary>
    public void SetFocus()
    {
        EvtWidgetManager.BringToFront(this);
    }

    public override void Draw()
    {
        GUI.BeginGroup(position);
        if (WindowStyle != null)
        {
            GUI.Box(new Rect(0f, 0f, width, height), TitleContent, WindowStyle);
        }
        DrawChildren();
        GUI.EndGroup();
    }
}
