/*
 * Lists the profiles as one toggle row each inside an auto-resizing scroll view, with five buttons
 * under them. Show places the list, rebuilds the rows with FillList and then shows the window in
 * front. A row click sets chosen, the profile that Select, Copy and Delete act on. Rows map to
 * profiles by index, so rows and Profiles.PlayerProfiles must keep the same order. New and Copy
 * open the create dialog and rebuild the rows when it answers. Close only takes the window off the
 * manager and raises Closed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lists the profiles to select, create, copy and delete. A row click chooses the profile the
/// buttons act on; the selected profile's row is marked.
/// </summary>
public class ManageDialog
{
    /// <summary>
    /// Added to the name of Profiles.SelectedProfile only, so the applied profile stays marked even
    /// when another row is chosen.
    /// </summary>
    private const string SelectedMark = " (selected)";

    private readonly EvtWindow window = new EvtWindow();
    private readonly EvtLabel heading = new EvtLabel();
    private readonly EvtScrollview list = new EvtScrollview();
    /// <summary>
    /// GUIDialogs.Show gives button i the place layout.Buttons[i], so this order (Select, New,
    /// Copy, Delete, Close) must match the layout asset.
    /// </summary>
    private readonly EvtButton[] buttons;
    /// <summary>
    /// One row a profile, in the order of Profiles.PlayerProfiles.
    /// </summary>
    private readonly List<EvtToggle> rows = new List<EvtToggle>();
    /// <summary>
    /// Can differ from Profiles.SelectedProfile until Select is pressed.
    /// </summary>
    private PlayerProfile chosen;

    public event Action Closed;

    public ManageDialog()
    {
        heading.content = new GUIContent("Profiles");
        list.autoResize = true;
        window.AddWidget(heading);
        window.AddWidget(list);
        buttons = new EvtButton[]
        {
            GUIDialogs.AddButton(window, "Select", SelectPressed),
            GUIDialogs.AddButton(window, "New", NewPressed),
            GUIDialogs.AddButton(window, "Copy", CopyPressed),
            GUIDialogs.AddButton(window, "Delete", DeletePressed),
            GUIDialogs.AddButton(window, "Close", ClosePressed),
        };
    }

    /// <summary>
    /// Shows the dialog with the selected profile chosen.
    /// </summary>
    public void Show()
    {
        GUIData_Dialogs.Layout layout = GUIDialogs.Settings.ManageLayout;
        list.position = layout.Field;
        FillList(Profiles.SelectedProfile);
        GUIDialogs.Show(window, layout, heading, buttons);
    }

    /// <summary>
    /// Rebuilds the rows from the profiles and chooses the given one.
    /// </summary>
    private void FillList(PlayerProfile profileToChoose)
    {
        // The old rows are removed from the scroll view first; otherwise each rebuild would leave
        // stale rows drawn under the new ones.
        foreach (EvtToggle row in rows)
        {
            list.RemoveWidget(row);
        }
        rows.Clear();
        chosen = profileToChoose;
        // Rect is a struct, so this is a copy and the layout asset is not moved. With Row at y 40
        // and height 30, the rows go to y 40, 70, 100 and so on.
        Rect position = GUIDialogs.Settings.ManageLayout.Row;
        foreach (PlayerProfile profile in Profiles.PlayerProfiles)
        {
            EvtToggle row = new EvtToggle();
            row.content = new GUIContent(profile == Profiles.SelectedProfile ? profile.Name + SelectedMark : profile.Name);
            row.style = GUIDialogs.Settings.CurrentSkin.FindStyle("ListItem");
            row.position = position;
            // Set in code, so ValueChanged does not fire here.
            row.toggleValue = profile == chosen;
            row.ValueChanged += RowClicked;
            list.AddWidget(row);
            rows.Add(row);
            position.y += position.height;
        }
    }

    private void RowClicked(IEvtWidget sender, bool value)
    {
        // The row's index is the profile's index, since FillList adds both in the same order. The
        // value argument is ignored: clicking the row that is already on turns it off in
        // GUI.Toggle, and the loop below turns it back on.
        chosen = Profiles.PlayerProfiles[rows.IndexOf((EvtToggle)sender)];
        foreach (EvtToggle row in rows)
        {
            row.toggleValue = row == sender;
        }
    }

    private void SelectPressed(IEvtWidget sender)
    {
        Profiles.SelectProfile(chosen);
        // Rebuilding moves the selected mark to the newly selected profile.
        FillList(chosen);
    }

    private void NewPressed(IEvtWidget sender)
    {
        GUIDialogs.CreateDialog.ShowCreate(NameDialogDone, true);
    }

    private void CopyPressed(IEvtWidget sender)
    {
        GUIDialogs.CreateDialog.ShowCopy(NameDialogDone, chosen);
    }

    private void NameDialogDone(bool created)
    {
        GUIDialogs.CreateDialog.Hide();
        // When a profile was created, the last profile of the list is chosen; otherwise the
        // earlier choice stays.
        FillList(created ? Profiles.PlayerProfiles[Profiles.PlayerProfiles.Count - 1] : chosen);
    }

    private void DeletePressed(IEvtWidget sender)
    {
        GUIDialogs.ConfirmDialog.Show(DeleteAnswered, "Delete the profile '" + chosen.Name + "'?", "Yes", "No");
    }

    private void DeleteAnswered(ConfirmDialog.Result result)
    {
        if (result != ConfirmDialog.Result.OK)
        {
            return;
        }
        // If DeleteProfile throws an ArgumentException, its message is shown and the rows stay as
        // they were.
        try
        {
            Profiles.DeleteProfile(chosen);
        }
        catch (ArgumentException e)
        {
            GUIDialogs.MessageDialog.Show(null, e.Message, "OK");
            return;
        }
        // The deleted profile can no longer be chosen, so the choice goes back to the selected
        // profile.
        FillList(Profiles.SelectedProfile);
    }

    private void ClosePressed(IEvtWidget sender)
    {
        // The rows are kept; the next Show rebuilds them.
        EvtWidgetManager.RemoveWidget(window);
        if (Closed != null)
        {
            Closed();
        }
    }
}
