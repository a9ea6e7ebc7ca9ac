using System;
using UnityEngine;

/// <summary>
/// Shows a message until it is closed.
/// </summary>
public class MessageDialog
{
    private readonly EvtWindow window = new EvtWindow();
    private readonly EvtLabel message = new EvtLabel();
    private readonly EvtButton okButton;
    private Action closed;

    public MessageDialog()
    {
        window.AddWidget(message);
        okButton = GUIDialogs.AddButton(window, string.Empty, OKPressed);
    }

    /// <summary>
    /// Shows the text with one button labelled ok, which hides the dialog and calls back, when
    /// there is a callback.
    /// </summary>
    public void Show(Action callback, string text, string ok)
    {
        closed = callback;
        message.content = new GUIContent(text);
        okButton.content = new GUIContent(ok);
        GUIDialogs.Show(window, GUIDialogs.Settings.MessageLayout, message, okButton);
    }

    public void Hide()
    {
        EvtWidgetManager.RemoveWidget(window);
    }

    private void OKPressed(IEvtWidget sender)
    {
        Hide();
        if (closed != null)
        {
            closed();
        }
    }
}
