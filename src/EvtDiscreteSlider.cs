using UnityEngine;

/// <summary>
/// A scrollbar that steps in whole numbers from start to end less size, size being the thumb's
/// size; ValueChanged fires when the person moves it.
/// </summary>
public class EvtDiscreteSlider : EvtWidget
{
    #region Fields

    public GUIStyle thumb;
    public GUIStyle slider;
    public int size;
    public int start;
    public int end;
    public int value;
    public int id;
    public bool isHorizontal = true;

    #endregion

    public event PropertyChangeEvent<int> ValueChanged;

    public override void Draw()
    {
        float newValue = isHorizontal
            ? GUI.HorizontalScrollbar(position, value, size, start, end, slider ?? GUI.skin.horizontalScrollbar)
            : GUI.VerticalScrollbar(position, value, size, start, end, slider ?? GUI.skin.verticalScrollbar);
        int step = Mathf.Clamp(Mathf.RoundToInt(newValue), start, Mathf.Max(start, end - size));

        if (step != value)
        {
            value = step;
            if (ValueChanged != null)
            {
                ValueChanged(this, step);
            }
        }
    }
}
