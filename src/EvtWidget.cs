using UnityEngine;

/// <summary>
/// Base of the Evt widgets: position, content and style. Positions of widgets inside a window,
/// group or scroll view are relative to it.
/// </summary>
public abstract class EvtWidget : IEvtWidget
{
    #region Fields

    public GUIContent content = new GUIContent();
    public GUIStyle style;
    private Rect rect;
    private bool isEnabled = true;

    #endregion

    #region Properties

    public Rect position
    {
        get { return rect; }
        set { rect = value; }
    }

    public virtual bool enabled
    {
        get { return isEnabled; }
        set { isEnabled = value; }
    }

    public float x
    {
        get { return rect.x; }
        set { rect.x = value; }
    }

    public float y
    {
        get { return rect.y; }
        set { rect.y = value; }
    }

    public float width
    {
        get { return rect.width; }
        set { rect.width = value; }
    }

    public float height
    {
        get { return rect.height; }
        set { rect.height = value; }
    }

    #endregion

    public abstract void Draw();
}
