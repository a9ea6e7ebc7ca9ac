using UnityEngine;

/// <summary>
/// A slider for a float from start to end; ValueChanged fires when the person moves it.
/// </summary>
public class EvtSlider : EvtWidget
{
    #region Fields

    public GUIStyle thumb;
    public GUIStyle slider;
    public float size;
    public float start;
    public float end = 1f;
    public float value;
    public int id;
    public bool isHorizontal = true;

    #endregion

    public event PropertyChangeEvent<float> ValueChanged;

    public override void Draw()
    {
        float newValue = isHorizontal
            ? GUI.HorizontalSlider(position, value, start, end, slider ?? GUI.skin.horizontalScrollbar, thumb)
            : GUI.VerticalSlider(position, value, start, end, slider ?? GUI.skin.verticalScrollbar, thumb);

        if (newValue != value)
        {
            value = newValue;
            if (ValueChanged != null)
            {
                ValueChanged(this, newValue);
            }
        }
    }
}
