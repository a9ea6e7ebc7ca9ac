using System;
using UnityEngine;

/// <summary>
/// Asks a yes or no question.
/// </summary>
public class ConfirmDialog
{
    public enum Result { OK, Cancel }

    private readonly EvtWindow window = new EvtWindow();
    private readonly EvtLabel question = new EvtLabel();
    private readonly EvtButton yesButton;
    private readonly EvtButton noButton;
    private Action<Result> answered;

    public ConfirmDialog()
    {
        window.AddWidget(question);
        yesButton = GUIDialogs.AddButton(window, string.Empty, YesPressed);
        noButton = GUIDialogs.AddButton(window, string.Empty, NoPressed);
    }

    /// <summary>
    /// Shows the question with the buttons labelled yes and no; either hides the dialog and calls
    /// back with OK or Cancel.
    /// </summary>
    public void Show(Action<Result> callback, string text, string yes, string no)
    {
        answered = callback;
        question.content = new GUIContent(text);
        yesButton.content = new GUIContent(yes);
        noButton.content = new GUIContent(no);
        GUIDialogs.Show(window, GUIDialogs.Settings.ConfirmLayout, question, yesButton, noButton);
    }

    public void Hide()
    {
        EvtWidgetManager.RemoveWidget(window);
    }

    private void YesPressed(IEvtWidget sender)
    {
        Hide();
        answered(Result.OK);
    }

    private void NoPressed(IEvtWidget sender)
    {
        Hide();
        answered(Result.Cancel);
    }
}
