using UnityEngine;

/// <summary>
/// Tooltips that start with TooltipPrefix are shown once the mouse has stayed on their control
/// for Delay seconds, in a box below the mouse.
/// </summary>
public static class TimedTooltip
{
    public const char TooltipPrefix = '~';
    public const float Delay = 0.5f;

    /// <summary>
    /// Draws the tooltip when it is a timed one and has been hovered long enough.
    /// </summary>
    public static void Draw(string tooltip, float hoverTime)
    {
        if (string.IsNullOrEmpty(tooltip) || tooltip[0] != TooltipPrefix || hoverTime < Delay)
        {
            return;
        }
        GUIContent text = new GUIContent(tooltip.Substring(1));
        Vector2 size = GUI.skin.box.CalcSize(text);
        Vector2 mouse = EvtWidgetManager.ScreenToGUIPoint(Input.mousePosition);
        GUI.Box(new Rect(mouse.x, mouse.y + 20f, size.x, size.y), text);
    }
}
