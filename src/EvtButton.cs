using UnityEngine;

/// <summary>
/// A button. Pressed fires on every click while buttonEnabled; a second click within
/// doubleClickTime also fires DoubleClicked. A disabled button is drawn with disabledStyle and
/// takes no clicks.
/// </summary>
public class EvtButton : EvtWidget
{
    #region Fields

    public GUIStyle enabledStyle;
    public GUIStyle disabledStyle;
    public bool buttonEnabled = true;
    public float doubleClickTime = 0.3f;

    /// <summary>
    /// Any value the owner wants to find again in the event handlers.
    /// </summary>
    public object Tag;

    private float lastClickTime = float.MinValue;

    #endregion

    public event ButtonEvent Pressed;
    public event ButtonEvent DoubleClicked;

    public override void Draw()
    {
        bool guiEnabled = GUI.enabled;
        GUI.enabled = guiEnabled && buttonEnabled;
        GUIStyle drawStyle = buttonEnabled ? enabledStyle : (disabledStyle ?? enabledStyle);
        bool clicked = GUI.Button(position, content, drawStyle ?? GUI.skin.button);
        GUI.enabled = guiEnabled;

        if (clicked)
        {
            Click();
        }
    }

    /// <summary>
    /// Raises Pressed, and DoubleClicked when the previous click was within doubleClickTime.
    /// </summary>
    protected void Click()
    {
        bool isDoubleClick = Time.time - lastClickTime <= doubleClickTime;
        // A double click starts the count over, so a third click is a single one again.
        lastClickTime = isDoubleClick ? float.MinValue : Time.time;

        if (Pressed != null)
        {
            Pressed(this);
        }
        if (isDoubleClick && DoubleClicked != null)
        {
            DoubleClicked(this);
        }
    }
}
