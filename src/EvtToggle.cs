using UnityEngine;

/// <summary>
/// A check box or selectable row. ValueChanged fires only when the person clicks it, never when
/// toggleValue is set in code; a second click within doubleClickTime also fires DoubleClick.
/// </summary>
public class EvtToggle : EvtWidget
{
    #region Fields

    public bool toggleValue;
    public bool toggleEnabled = true;
    public float doubleClickTime = 0.3f;

    private float lastClickTime = float.MinValue;

    #endregion

    public event ToggleEvent ValueChanged;
    public event ButtonEvent DoubleClick;

    public override void Draw()
    {
        bool guiEnabled = GUI.enabled;
        GUI.enabled = guiEnabled && toggleEnabled;
        bool newValue = GUI.Toggle(position, toggleValue, content, style ?? GUI.skin.toggle);
        GUI.enabled = guiEnabled;

        if (newValue == toggleValue)
        {
            return;
        }
        toggleValue = newValue;

        bool isDoubleClick = Time.time - lastClickTime <= doubleClickTime;
        lastClickTime = isDoubleClick ? float.MinValue : Time.time;

        if (ValueChanged != null)
        {
            ValueChanged(this, newValue);
        }
        if (isDoubleClick && DoubleClick != null)
        {
            DoubleClick(this);
        }
    }
}
