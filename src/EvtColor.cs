using UnityEngine;

/// <summary>
/// Draws the widget it wraps in its colour; it is shown while that widget is enabled.
/// </summary>
public class EvtColor : IEvtWidget
{
    public Color color = Color.white;
    private readonly IEvtWidget widget;

    public EvtColor(IEvtWidget widget)
    {
        this.widget = widget;
    }

    public Rect position
    {
        get { return widget.position; }
        set { widget.position = value; }
    }

    public bool enabled
    {
        get { return widget.enabled; }
        set { widget.enabled = value; }
    }

    public void Draw()
    {
        Color guiColor = GUI.color;
        GUI.color = color;
        widget.Draw();
        GUI.color = guiColor;
    }
}
