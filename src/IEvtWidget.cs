using UnityEngine;

/// <summary>
/// A widget of the Evt GUI library: it has a position and draws itself with GUI calls when enabled.
/// </summary>
public interface IEvtWidget
{
    Rect position { get; set; }
    bool enabled { get; set; }

    /// <summary>
    /// Draws the widget and handles its input; call from OnGUI.
    /// </summary>
    void Draw();
}

public delegate void ButtonEvent(IEvtWidget sender);
public delegate void ToggleEvent(IEvtWidget sender, bool value);
public delegate void PropertyChangeEvent<T>(IEvtWidget sender, T value);
