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
    /// The width of the GUI area, the screen's.
    /// </summary>
    public static float Width
    {
        get { return Screen.width; }
    }

    public static float Height
    {
        get { return Screen.height; }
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
    /// Draws every enabled top-level widget, then the timed tooltip of the control under the mouse.
    /// </summary>
    public static void UpdateGUI()
    {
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
