using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the top-level widgets of the scene. The scene's script calls UpdateGUI from OnGUI and
/// Update from Update.
/// </summary>
public static class EvtWidgetManager
{
    private static readonly List<IEvtWidget> widgets = new List<IEvtWidget>();
    private static string hoveredTooltip = string.Empty;
    private static float hoverTime;

    #region Properties

    /// <summary>
    /// The width of the GUI area: the screen's aspect ratio at the area's fixed height.
    /// </summary>
    public static float Width
    {
        get { return Height * Screen.width / Screen.height; }
    }

    /// <summary>
    /// The GUI data is laid out for this height; UpdateGUI scales the area onto the screen.
    /// </summary>
    public static float Height
    {
        get { return 768f; }
    }

    private static float Scale
    {
        get { return Screen.height / Height; }
    }

    public static float AspectRatio
    {
        get { return Width / Height; }
    }

    #endregion

    public static void Initialize()
    {
        hoveredTooltip = string.Empty;
        hoverTime = 0f;
        EvtToolTip.Disable = false;
    }

    public static void AddWidget(IEvtWidget widget)
    {
        if (!widgets.Contains(widget))
        {
            widgets.Add(widget);
        }
    }

    public static void RemoveWidget(IEvtWidget widget)
    {
        widgets.Remove(widget);
    }

    public static void RemoveAllWidgets()
    {
        widgets.Clear();
    }

    /// <summary>
    /// Draws the widget first, so it takes clicks before the others.
    /// </summary>
    public static void BringToFront(IEvtWidget widget)
    {
        if (widgets.Remove(widget))
        {
            widgets.Insert(0, widget);
        }
    }

    /// <summary>
    /// A point of the screen (Input.mousePosition, from the bottom left) in the GUI area.
    /// </summary>
    public static Vector2 ScreenToGUIPoint(Vector3 screenPoint)
    {
        return new Vector2(screenPoint.x / Scale, (Screen.height - screenPoint.y) / Scale);
    }

    /// <summary>
    /// Draws every enabled top-level widget, then the timed tooltip of the control under the mouse,
    /// with the GUI area scaled onto the screen.
    /// </summary>
    public static void UpdateGUI()
    {
        Matrix4x4 screenMatrix = GUI.matrix;
        GUI.matrix = Matrix4x4.Scale(new Vector3(Scale, Scale, 1f));
        foreach (IEvtWidget widget in widgets.ToArray())
        {
            if (widget.enabled)
            {
                widget.Draw();
            }
        }
        if (!EvtToolTip.Disable)
        {
            TimedTooltip.Draw(GUI.tooltip, hoverTime);
        }
        GUI.matrix = screenMatrix;
    }

    /// <summary>
    /// Times how long the mouse has stayed on the control whose tooltip the last frame found.
    /// </summary>
    public static void Update()
    {
        if (GUI.tooltip == hoveredTooltip)
        {
            hoverTime += Time.deltaTime;
        }
        else
        {
            hoveredTooltip = GUI.tooltip;
            hoverTime = 0f;
        }
    }
}
