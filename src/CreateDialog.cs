using System;
using UnityEngine;

/// <summary>
/// Asks for a new profile's name, for a new profile or a copy of one. A name Profiles refuses is
/// shown in the message dialog and the dialog stays open; the caller hides it.
/// </summary>
public class CreateDialog
{
    private readonly EvtWindow window = new EvtWindow();
    private readonly EvtLabel heading = new EvtLabel();
    private readonly EvtLabel nameLabel = new EvtLabel();
    private readonly EvtTextField nameField = new EvtTextField();
    private readonly EvtButton okButton;
    private readonly EvtButton cancelButton;
    private Action<bool> done;
    private PlayerProfile profileToCopy;

    public CreateDialog()
    {
        nameLabel.content = new GUIContent("Name:");
        nameField.maxLength = Profiles.MaxProfileNameLength;
        window.AddWidget(heading);
        window.AddWidget(nameLabel);
        window.AddWidget(nameField);
        okButton = GUIDialogs.AddButton(window, "OK", OKPressed);
        cancelButton = GUIDialogs.AddButton(window, "Cancel", CancelPressed);
    }

    /// <summary>
    /// OK creates and selects the profile, then calls back with true; Cancel, shown only when
    /// cancelable, calls back with false.
    /// </summary>
    public void ShowCreate(Action<bool> callback, bool cancelable)
    {
        Show(callback, cancelable, null, "New Profile");
    }

    /// <summary>
    /// OK copies the profile under the name, then calls back with true; Cancel calls back with
    /// false.
    /// </summary>
    internal void ShowCopy(Action<bool> callback, PlayerProfile profile)
    {
        Show(callback, true, profile, "Copy of " + profile.Name);
    }

    public void Hide()
    {
        EvtWidgetManager.RemoveWidget(window);
    }

    private void Show(Action<bool> callback, bool cancelable, PlayerProfile profile, string title)
    {
        done = callback;
        profileToCopy = profile;
        heading.content = new GUIContent(title);
        nameField.text = string.Empty;
        cancelButton.enabled = cancelable;

        GUIData_Dialogs.Layout layout = GUIDialogs.Settings.CreateLayout;
        nameLabel.position = layout.Label;
        nameLabel.style = GUIDialogs.Settings.CurrentSkin.label;
        nameField.position = layout.Field;
        nameField.style = GUIDialogs.Settings.CurrentSkin.textField;
        GUIDialogs.Show(window, layout, heading, okButton, cancelButton);
    }

    private void OKPressed(IEvtWidget sender)
    {
        try
        {
            if (profileToCopy == null)
            {
                Profiles.CreateProfile(nameField.text, true);
            }
            else
            {
                Profiles.CopyProfile(profileToCopy, nameField.text, false);
            }
        }
        catch (ArgumentException e)
        {
            GUIDialogs.MessageDialog.Show(null, e.Message, "OK");
            return;
        }
        catch (InvalidOperationException e)
        {
            GUIDialogs.MessageDialog.Show(null, e.Message, "OK");
            return;
        }
        done(true);
    }

    private void CancelPressed(IEvtWidget sender)
    {
        done(false);
    }
}
