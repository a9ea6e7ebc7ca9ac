/*
 * Runs a modal ship-blueprint dialog in three modes (Save, Load and Browse) on top of the Evt
 * widget system. The constructor loads the shared settings once and builds the widgets through
 * SetupGUI, then styles and places them through UpdateGUI. Each Show method stores its mode fields
 * and calls ShowGUI, which creates a preview camera, fills the ship list from
 * ShipBlueprint.LoadShips, adds the window to EvtWidgetManager and picks an initial selection. A
 * selection goes through SelectListButton and SetSelectedItem, which render a preview, set the
 * button states and refresh the tooltips. The buttons lead to Save, Load, Cancel, Delete or Edit,
 * which raise the public events and usually end in CloseDialog; while a confirm or message dialog
 * is up, dialogVisible makes the input handlers return early.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SaveLoadDialog
{
    #region Inner Types

    /// <summary>
    /// Ties a blueprint to its row in the list; the dictionary of toggles maps each row button to
    /// one of these.
    /// </summary>
    private class ListItem
    {
        public ShipBlueprint Blueprint;
        /// <summary>
        /// In Save mode this is false only for the first ship; in Load and Browse it is false when
        /// markNonAffordable is set and the ship can't be afforded. A disabled item can be neither
        /// loaded nor overwritten.
        /// </summary>
        public bool Enabled;

        /// <summary>
        /// Row number taken from listItems.Count at creation, and used for the row's vertical
        /// offset.
        /// </summary>
        private int index;

        /// <summary>
        /// Set for the first ship returned by LoadShips; such an item can't be deleted.
        /// </summary>
        private bool isDefaultShip;

        public ListItem(ShipBlueprint blueprint, bool enabled, int index, bool isDefaultShip)
        {
            this.Blueprint = blueprint;
            this.Enabled = enabled;
            this.index = index;
            this.isDefaultShip = isDefaultShip;
        }

        #region GetSet Methods

        public int Index
        {
            get { return index; }
        }

        public bool IsDefaultShip
        {
            get { return isDefaultShip; }
        }

        #endregion GetSet Methods
    }

    #endregion Inner Types

    #region Static members

    /// <summary>
    /// Static, so it is loaded once and shared by every dialog instance.
    /// </summary>
    private static GUIData_SaveLoadDialog settings;
    /// <summary>
    /// Passed to ShipPreview.RenderShipPreview as the position argument when each selected ship is
    /// rendered.
    /// </summary>
    private static readonly Vector3 previewShipPosition = new Vector3(0f, 0f, 100f);

    #endregion Static members

    #region Initialization

    /// <summary>
    /// Order matters here: settings must exist before SetupGUI and UpdateGUI read skin styles from
    /// it, and listItems must exist before UpdateGUI loops over it.
    /// </summary>
    public SaveLoadDialog()
    {
        // we must load our data this way, because we can open dialog during the construction of Resources manager
        if (settings == null)
        {
            settings = Resources.Load("Data/SaveLoadDialogData", typeof(GUIData_SaveLoadDialog)) as GUIData_SaveLoadDialog;
        }

        listItems = new Dictionary<EvtToggle, ListItem>();

        SetupGUI();
        UpdateGUI();
    }

    #endregion Initialization

    #region Events

    /// <summary>
    /// Raised by Load and also by ShipEditDone, once an edit started from Browse mode finishes.
    /// </summary>
    public event ShipLoaded OnShipLoaded;
    public event Action<string> OnShipSaved;
    public event Action OnCanceled;

    #endregion Events

    #region Opening dialog methods

    /// <summary>
    /// Only the blueprint is checked for null, but shipBuilder is needed later for its sounds. The
    /// blueprint passed here is the object that SaveShip renames and writes.
    /// </summary>
    public void ShowSaveDialog(ShipBuilder shipBuilder, ShipBlueprint blueprint)
    {
        if (blueprint == null)
            throw new ArgumentNullException("blueprint");
        this.shipBuilder = shipBuilder;
        this.autoSelect = null;
        this.shipToSave = blueprint;
        this.status = DialogMode.Save;
        this.markNonAffordable = false;
        ShowGUI();
    }

    /// <summary>
    /// Unaffordable ships are listed but disabled, so they can't be loaded.
    /// </summary>
    public void ShowLoadDialog(ShipBuilder shipBuilder)
    {
        this.shipBuilder = shipBuilder;
        this.autoSelect = null;
        this.shipToSave = null;
        this.status = DialogMode.Load;
        this.markNonAffordable = true;
        ShowGUI();
    }

    /// <summary>
    /// autoSelect is preselected by name. The Edit button also falls back to it when no enabled
    /// item is selected.
    /// </summary>
    public void ShowBrowseDialog(ShipBuilder shipBuilder, bool markNonAffordable,bool unlimitedModules, ShipBlueprint autoSelect)
    {
        if (shipBuilder == null)
            throw new ArgumentNullException("shipBuilder");
        this.shipBuilder = shipBuilder;
        this.unlimitedModules = unlimitedModules;
        this.markNonAffordable = markNonAffordable;
        this.autoSelect = autoSelect;
        this.shipToSave = null;
        this.status = DialogMode.Browse;
        
        ShowGUI();
    }

    /// <summary>
    /// The confirm and message dialogs are shared, so they are closed only while this dialog has
    /// one open.
    /// </summary>
    public void Hide()
    {
        // close any confirm or message dialog opened by us
        if (dialogVisible)
        {
            GUIDialogs.ConfirmDialog.Hide();
            GUIDialogs.MessageDialog.Hide();
        }
        CloseDialog();
    }

    /// <summary>
    /// Re-applies skin styles and layout; window centring reads EvtWidgetManager.Width and Height
    /// on each call.
    /// </summary>
    public void Update()
    {
        UpdateGUI();
    }

    #endregion Opening dialog methods

    #region GUI methods

    /// <summary>
    /// The camera is set up first because the selection at the end renders a preview through it,
    /// and the list must be filled before autoSelect is looked up in it.
    /// </summary>
    private void ShowGUI()
    {
        // setup PreviewCamera
        SetupCamera();

        // setup dialog according to desired mode
        switch (status)
        {
            case DialogMode.Save:
                PrepareBlueprintsForSaving();
                guiHeading.content = new GUIContent("Save Ship As");
                break;
            case DialogMode.Load:
                PrepareBlueprintsForLoading();
                guiHeading.content = new GUIContent("Load Ship");
                break;
            case DialogMode.Browse:
                PrepareBlueprintsForLoading();
                guiHeading.content = new GUIContent("Browse Ships");
                break;
            default:
                throw new Exception("Invalid enum value");
        }

        // The Edit button is not added by SetupGUI. It is added to the window only in Browse mode
        // and removed otherwise.
        if (status == DialogMode.Browse)
        {
            guiEditShipButton.enabled = true;
            guiWindow.AddWidget(guiEditShipButton);
        }
        else
        {
            guiEditShipButton.enabled = false;
            guiWindow.RemoveWidget(guiEditShipButton);
        }

        // by default SaveButton (acting as LoadButton as well) is disabled
        SetLoadAndBrowseEnabled(false);

        // Tooltips are switched off globally while the dialog is open; CloseDialog switches them
        // back on.
        EvtToolTip.Disable = true;
        EvtWidgetManager.AddWidget(guiWindow);
        guiWindow.SetFocus();

        // autoSelect is matched by exact, case-sensitive name, and the first match wins. With no
        // match, or with no autoSelect, the selection is cleared.
        if (autoSelect != null)
        {
            bool found = false;
            foreach (var element in listItems)
            {
                if (element.Value.Blueprint.Name == autoSelect.Name)
                {
                    SelectListButton(element.Key, true);
                    found = true;
                    break;
                }
            }
            if (!found)
            {
                SelectListButton(null, true);
            }
        }
        else
        {
            SelectListButton(null, true);
        }
        // update tooltip for selected item
        UpdateTooltip();

    }

    /// <summary>
    /// A new camera object is made on every show, and RemoveCamera destroys it. It stays disabled
    /// and is rendered only when a preview is drawn, clearing to transparent so that only the ship
    /// shows.
    /// </summary>
    private void SetupCamera()
    {
        previewCamera = new GameObject("SaveLoadDialogPreviewCamera");
        Camera camera = previewCamera.AddComponent(typeof(Camera)) as Camera;
        camera.enabled = false; // we will render our preview manually
        camera.orthographic = true;
        camera.clearFlags = CameraClearFlags.Color;
        camera.backgroundColor = Color.clear;
    }

    private void ShowConfirmDialog()
    {
        // Setting this flag blocks the dialog's own handlers. Making the field read-only keeps the
        // name from changing while the question is open.
        dialogVisible = true;
        guiShipNameField.readOnly = true;
        GUIDialogs.ConfirmDialog.Show(OverwriteResult, "Are you sure you want to overwrite the ship named '" + guiShipNameField.text + "'?", "Yes", "No");
    }

    private void ShowDeleteConfirmDialog()
    {
        dialogVisible = true;
        guiShipNameField.readOnly = true;
        GUIDialogs.ConfirmDialog.Show(DeleteConfirmResult, "Are you sure you want to delete the ship named '" + guiShipNameField.text + "'?", "Yes", "No");
    }

    #endregion GUI methods

    #region Events

    /// <summary>
    /// OK saves, and SaveShip closes the whole dialog. Any other answer only resets the flags and
    /// leaves the save dialog open.
    /// </summary>
    private void OverwriteResult(ConfirmDialog.Result result)
    {
        if (result == ConfirmDialog.Result.OK) // if confirmed, save the ship and hide the dialog
        {
            SaveShip();
            shipBuilder.ConfirmSound.Play();
        }
        else // cancel - close dialog with confirmation
        {
            shipBuilder.CancelSound.Play();
            ConfirmDialogClosed();
        }
    }

    /// <summary>
    /// The flags are reset after either answer. After a confirmed delete, DeleteShip has already
    /// rebuilt the list.
    /// </summary>
    private void DeleteConfirmResult(ConfirmDialog.Result result)
    {
        if (result == ConfirmDialog.Result.OK) // if confirmed, delete the ship
        {
            shipBuilder.ConfirmSound.Play();
            DeleteShip();
        }
        else // cancel - close dialog with confirmation
        {
            shipBuilder.CancelSound.Play();
        }
        ConfirmDialogClosed();
    }


    /// <summary>
    /// One button serves as Save in Save mode and as Load in both Load and Browse. The confirm
    /// sound plays even when Load then returns without doing anything.
    /// </summary>
    private void SaveLoadButtonPressed(IEvtWidget sender)
    {
        if (dialogVisible)
            return;
        shipBuilder.ConfirmSound.Play();
        if (status == DialogMode.Save)
        {
            Save();
        }
        else
        {
            Load();
        }
    }

    /// <summary>
    /// Opens the selected ship if it is enabled, or else autoSelect. The main camera's view is
    /// rendered as the builder background, and ShipEditDone receives the result after this dialog
    /// has closed.
    /// </summary>
    private void EditShipButtonPressed(IEvtWidget sender)
    {
        if (dialogVisible)
            return;
        ShipBlueprint shipToOpen;
        if (selectedItem != null && selectedItem.Enabled)
        {
            shipToOpen = selectedItem.Blueprint;
        }
        else if (autoSelect != null)
        {
            shipToOpen = autoSelect;
        }
        else
        {
            shipBuilder.CancelSound.Play();
            return;
        }
        shipBuilder.ConfirmSound.Play();
        var tex = shipBuilder.RenderBackgroundImage(Camera.mainCamera);
        shipBuilder.EnterBuilderMode(ShipEditDone, shipToOpen, null,unlimitedModules, tex);
        CloseDialog();
    }

    /// <summary>
    /// Forwards the edited blueprint to OnShipLoaded subscribers.
    /// </summary>
    private void ShipEditDone(ShipBlueprint shipBlueprint)
    {
        if (OnShipLoaded != null)
        {
            OnShipLoaded(shipBlueprint);
        }
    }

    /// <summary>
    /// Plays the cancel sound, then raises OnCanceled and closes through Cancel.
    /// </summary>
    private void CancelButtonPressed(IEvtWidget sender)
    {
        if (dialogVisible)
            return;
        if (shipBuilder == null)
        {
            Debug.Log("No ship builder");
        }
        if (shipBuilder.CancelSound == null)
        {
            Debug.Log("No ship builder sound");
        }
        shipBuilder.CancelSound.Play();
        
        Cancel();
    }

    /// <summary>
    /// Only asks for confirmation; the deletion itself happens in DeleteConfirmResult.
    /// </summary>
    private void DeleteButtonPressed(IEvtWidget sender)
    {
        if (dialogVisible)
            return;
        shipBuilder.ConfirmSound.Play();
        ShowDeleteConfirmDialog();
    }

    /// <summary>
    /// Any value change, on or off, selects the sender again. Clicking the row that is already
    /// selected keeps it selected, and the name field is filled with its name.
    /// </summary>
    private void ListItemButtonChanged(IEvtWidget sender, bool toggleValue)
    {
        if (dialogVisible)
            return;
        shipBuilder.SelectSound.Play();
        SelectListButton(sender as EvtToggle, true);
    }

    /// <summary>
    /// Acts like the Save/Load button, but without the confirm sound.
    /// </summary>
    private void ListItemButtonDoubleClick(IEvtWidget sender)
    {
        if (dialogVisible)
            return;
        if (status == DialogMode.Save)
        {
            Save();
        }
        else
        {
            Load();
        }
    }

    /// <summary>
    /// A case-insensitive match selects that row without rewriting the text, so typing isn't
    /// overwritten; typing "falcon" selects "Falcon", and a save then uses "Falcon". With no match
    /// the selection is cleared, and in Save mode the button is enabled only if the text is
    /// non-empty.
    /// </summary>
    private void ShipNameFieldChanged(IEvtWidget sender, string newValue)
    {
        foreach (var element in listItems)
        {
            if (newValue.Equals(element.Value.Blueprint.Name, StringComparison.OrdinalIgnoreCase))
            {
                SelectListButton(element.Key, false);
                return;
            }
        }
        SelectListButton(null, false);
        if (status == DialogMode.Save)
        {
            guiSaveLoadButton.buttonEnabled = newValue != String.Empty;
            UpdateTooltip();
        }
    }

    #endregion Event

    #region Misc

    /// <summary>
    /// Turns off the previously selected toggle and turns on the new one. The dictionary lookup
    /// expects the button to be one of the current rows; null clears the selection.
    /// </summary>
    private void SelectListButton(EvtToggle buttonToSelect, bool setShipName)
    {
        if (lastSelected != null)
        {
            lastSelected.toggleValue = false;
        }
        lastSelected = buttonToSelect;
        if (buttonToSelect != null)
        {
            buttonToSelect.toggleValue = true;
            SetSelectedItem(listItems[buttonToSelect]);
            if (setShipName)
            {
                guiShipNameField.text = selectedItem.Blueprint.Name;
            }
        }
        else
        {
            SetSelectedItem(null);
        }
    }

    /// <summary>
    /// With an item selected, the OK state follows Enabled and Delete is blocked for the default
    /// ship. The preview size is the area minus its padding: a 300x200 area with 10 pixels on each
    /// side gives 280x180.
    /// </summary>
    private void SetSelectedItem(ListItem item)
    {
        selectedItem = item;
        if (selectedItem != null)
        {
            SetLoadAndBrowseEnabled(selectedItem.Enabled);
            guiDeleteButton.buttonEnabled = !selectedItem.IsDefaultShip;

            RectOffset padding = guiPreviewArea.style.padding;

            int width = (int)(guiPreviewArea.position.width - padding.horizontal);
            int height = (int)(guiPreviewArea.position.height - padding.vertical);

            // we need new renderTexture if the size of preview has changed
            if (previewRenderTexture != null)
            {
                // A new texture is made on every selection, so the old one is released and
                // destroyed first to free its GPU memory.
                previewRenderTexture.Release();
                UnityEngine.Object.Destroy(previewRenderTexture);
            }
            // 24-bit depth buffer for rendering the ship.
            previewRenderTexture = new RenderTexture(width, height, 24);

            // render prewiew image
            ShipPreview.RenderShipPreview(previewRenderTexture, previewCamera.camera, selectedItem.Blueprint, previewShipPosition);

            // load image into guiPreview
            guiPreviewArea.content = new GUIContent(previewRenderTexture);
        }
        else
        {
            // In Save mode the OK button is left alone here, because ShipNameFieldChanged sets it
            // from whether the text is empty.
            guiPreviewArea.content = GUIContent.none;
            guiDeleteButton.buttonEnabled = false;
            if (status != DialogMode.Save)
            {
                SetLoadAndBrowseEnabled(false);
            }
        }
        UpdateTooltip();
    }

    /// <summary>
    /// Tooltip text depends on the mode and on each button's current enabled state, so this must
    /// run after those states change.
    /// </summary>
    private void UpdateTooltip()
    {
        // set texts for buttons

        switch (status)
        {
            case DialogMode.Save:
                if (guiSaveLoadButton.buttonEnabled)
                {
                    guiSaveLoadButton.content.tooltip = TimedTooltip.TooltipPrefix + settings.SaveTooltip;
                }
                else
                {
                    guiSaveLoadButton.content.tooltip = TimedTooltip.TooltipPrefix + settings.SaveDisabledTooltip;
                }
                guiCancelButton.content.tooltip = TimedTooltip.TooltipPrefix + settings.CancelSaveTooltip;
                break;
            case DialogMode.Load:

                if (guiSaveLoadButton.buttonEnabled)
                {
                    guiSaveLoadButton.content.tooltip = TimedTooltip.TooltipPrefix + settings.LoadTooltip;
                }
                else
                {
                    guiSaveLoadButton.content.tooltip = TimedTooltip.TooltipPrefix + settings.LoadDisabledTooltip;
                }
                guiCancelButton.content.tooltip = TimedTooltip.TooltipPrefix + settings.CancelLoadTooltip;

                break;
            case DialogMode.Browse:

                if (guiSaveLoadButton.buttonEnabled)
                {
                    guiSaveLoadButton.content.tooltip = TimedTooltip.TooltipPrefix + settings.BrowseOKTooltip;
                }
                else
                {
                    guiSaveLoadButton.content.tooltip = TimedTooltip.TooltipPrefix + settings.BrowseOKDisabledTooltip;
                }
                guiCancelButton.content.tooltip = TimedTooltip.TooltipPrefix + settings.CancelEditTooltip;
                break;

            default:
                throw new Exception("Invalid enum value");
        }
        // Set in every mode, including those where the Edit button is not in the window.
        if (guiEditShipButton.buttonEnabled)
        {
            guiEditShipButton.content.tooltip = TimedTooltip.TooltipPrefix + settings.EditTooltip;
        }
        else
        {
            guiEditShipButton.content.tooltip = TimedTooltip.TooltipPrefix + settings.EditDisabledTooltip;
        }

        if (guiDeleteButton.buttonEnabled)
        {
            guiDeleteButton.content.tooltip = TimedTooltip.TooltipPrefix + settings.DeleteTooltip;
        }
        else
        {
            guiDeleteButton.content.tooltip = TimedTooltip.TooltipPrefix + settings.DeleteDisabledTooltip;
        }
    }
    #region Ship manipulation

    /// <summary>
    /// A selected item means the name matches an existing ship, so an overwrite is confirmed first.
    /// The disabled default ship is refused without a message. A new file is limited by free slots
    /// only when CloudFile.UsingSteam is set.
    /// </summary>
    private void Save()
    {
        if (selectedItem != null)
        {
            // we cannot save over disabled blueprints
            if (!selectedItem.Enabled)
            {
                return;
            }
            ShowConfirmDialog();
        }
        else
        {
            // new ship file here - check how many ships is there
            if (ShipBlueprint.ShipSlotsLeft <= 0 && CloudFile.UsingSteam)
            {
                // user ship limit reached
                ShowShipLimitMessage();
                return;
            }
            SaveShip();
        }
    }

    /// <summary>
    /// MessageDialogDone clears the blocking flag once the player acknowledges.
    /// </summary>
    private void ShowShipLimitMessage()
    {
        dialogVisible = true;
        GUIDialogs.MessageDialog.Show(MessageDialogDone, "Can't create a new ship file.\nThe ship limit is reached.", "OK");
    }

    private void MessageDialogDone()
    {
        dialogVisible = false;
    }

    private void SaveShip()
    {
        // The file name is the field text at the moment of saving, or the selected ship's own name,
        // whatever case was typed, when it is overwritten. The field allows only basic
        // alphanumerics, up to 25 characters.
        string name = (selectedItem != null) ? selectedItem.Blueprint.Name : guiShipNameField.text;
        // Renames the blueprint passed to ShowSaveDialog before it is written.
        shipToSave.Name = name;
        ShipBlueprint.SaveShip(shipToSave);

        // notify subscribers, if any
        if (OnShipSaved != null)
        {
            OnShipSaved(name);
        }
        CloseDialog();
    }

    /// <summary>
    /// Does nothing without an enabled selection. Otherwise it marks the blueprint as saved before
    /// handing it to subscribers.
    /// </summary>
    private void Load()
    {
        if (selectedItem == null)
        {
            return;
        }
        if (!selectedItem.Enabled)
        {
            return;
        }

        selectedItem.Blueprint.Saved = true;
        // OnShipLoaded event was registered with +=, so it can be null
        if (OnShipLoaded != null)
        {
            OnShipLoaded(selectedItem.Blueprint);
        }
        CloseDialog();
    }

    private void Cancel()
    {
        // event can be null
        if (OnCanceled != null)
        {
            OnCanceled();
        }
        CloseDialog();
    }

    /// <summary>
    /// The guards repeat the button checks, since the state may change while the confirm dialog is
    /// open. The ship is deleted by name.
    /// </summary>
    private void DeleteShip()
    {
        if (selectedItem == null)
            return;
        if (selectedItem.IsDefaultShip) // the default ship cannot be deleted
            return;
        ShipBlueprint.DeleteShip(selectedItem.Blueprint.Name);
        // The selection, its preview and its buttons are cleared before the list is rebuilt. The
        // old ListItem belongs to buttons that are about to be destroyed.
        SetSelectedItem(null);
        ReloadShips();
    }

    #endregion Ship manipulation

    /// <summary>
    /// Removes the window, destroys the row buttons, clears the dialog flags, destroys the preview
    /// camera, re-enables tooltips and empties the name field. The next Show builds everything
    /// again.
    /// </summary>
    private void CloseDialog()
    {
        EvtWidgetManager.RemoveWidget(guiWindow);

        // we dont want to recycle the buttons, because we would have to reset the selection amd other stuff
        DestroyListItemButtons();

        ConfirmDialogClosed();
        // clean preview
        RemoveCamera();
        EvtToolTip.Disable = false;
        guiShipNameField.text = string.Empty;
    }

    private void ConfirmDialogClosed()
    {
        dialogVisible = false;
        guiShipNameField.readOnly = false;
    }

    /// <summary>
    /// Unity allows Destroy only in play mode, so DestroyImmediate is used outside it.
    /// </summary>
    private void RemoveCamera()
    {
        if (previewRenderTexture != null)
        {
            previewRenderTexture.Release();
        }
        if (Application.isPlaying)
        {
            UnityEngine.Object.Destroy(previewCamera);
        }
        else
        {
            UnityEngine.Object.DestroyImmediate(previewCamera);
        }
    }

    /// <summary>
    /// Rebuilds the rows for the current mode, for example after a delete; the selection stays
    /// cleared.
    /// </summary>
    private void ReloadShips()
    {
        DestroyListItemButtons();

        switch (status)
        {
            case DialogMode.Save:
                PrepareBlueprintsForSaving();
                break;
            case DialogMode.Load:
                PrepareBlueprintsForLoading();
                break;
            case DialogMode.Browse:
                PrepareBlueprintsForLoading();
                break;
            default:
                throw new Exception("Invalid enum value");
        }
    }

    /// <summary>
    /// Prepares the list of available blueprints. Loads the ships from the files;
    /// the default ship cannot be overwritten.
    /// </summary>
    private void PrepareBlueprintsForSaving()
    {
        List<ShipBlueprint> availableShips = ShipBlueprint.LoadShips();
        listItems.Clear();
        for (int i = 0; i < availableShips.Count; ++i)
        {
            bool enable = (i != 0); //then we always enable every ship which is not the garage
            CreateListItemButton(availableShips[i], enable, i == 0);
        }
    }

    /// <summary>
    /// Prepares the list of available blueprints. Loads the ships from the files.
    /// </summary>
    private void PrepareBlueprintsForLoading()
    {
        // get the list
        List<ShipBlueprint> availableShips = ShipBlueprint.LoadShips();
        listItems.Clear();
        for (int i = 0; i < availableShips.Count; ++i)
        {
            bool enable = true;
            if (markNonAffordable)
            {
                enable = Profiles.ModuleTracker.CanAfford(availableShips[i]);
            }
            CreateListItemButton(availableShips[i], enable, i == 0);
        }
    }

    /// <summary>
    /// The row index comes from listItems.Count, so the dictionary must be cleared before it is
    /// filled, as both Prepare methods do. The button's width fits its name text in the chosen
    /// style.
    /// </summary>
    private void CreateListItemButton(ShipBlueprint blueprint, bool enabled, bool isDefaultShip)
    {
        // a new item
        ListItem item = new ListItem(blueprint, enabled, listItems.Count, isDefaultShip);

        // create a item button
        EvtToggle button = new EvtToggle();

        // set style
        GUIStyle style;
        if (enabled)
        {
            style = settings.CurrentSkin.FindStyle("ListItem");
        }
        else
        {
            style = settings.CurrentSkin.FindStyle("ListItemDisabled");
        }
        button.style = style;
        button.content = new GUIContent(blueprint.Name);

        // get position
        Vector2 textSize = style.CalcSize(button.content);
        // With ListButtonHeight 20 and ListButtonOffset 4, the row with index 3 gets y = (20 + 4)
        // * 3 = 72.
        Rect position = new Rect(0, (settings.ListButtonHeight + settings.ListButtonOffset) * item.Index, textSize.x, settings.ListButtonHeight);
        button.position = position;
        button.toggleValue = false;

        // register event
        button.ValueChanged += ListItemButtonChanged;
        button.DoubleClick += ListItemButtonDoubleClick;

        // add to GUI
        guiShipList.AddWidget(button);

        // store corresponsing ship
        listItems.Add(button, item);
    }

    /// <summary>
    /// Detaches each row toggle from the scroll view, then empties the map so that new indices
    /// start at zero.
    /// </summary>
    private void DestroyListItemButtons()
    {
        foreach(IEvtWidget widget in listItems.Keys)
        {
            guiShipList.RemoveWidget(widget);
        }
        listItems.Clear();
    }

    /// <summary>
    /// The OK button takes the argument. Edit is enabled when an enabled item is selected or
    /// autoSelect is set, whatever the argument is.
    /// </summary>
    private void SetLoadAndBrowseEnabled(bool enabled)
    {
        guiSaveLoadButton.buttonEnabled = enabled;
        if (selectedItem != null && selectedItem.Enabled)
        {
            guiEditShipButton.buttonEnabled = true;
        }
        else if (autoSelect != null)
        {
            guiEditShipButton.buttonEnabled = true;
        }
        else
        {
            guiEditShipButton.buttonEnabled = false;
        }
    }

    #region Update GUI


    /// <summary>
    /// Creates the widgets and wires their handlers once per instance. Styles and positions are
    /// left to UpdateGUI.
    /// </summary>
    private void SetupGUI()
    {
        guiWindowFrame = new EvtBox();
        guiHeading = new EvtLabel();
        guiShipListBackground = new EvtBox();
        guiShipList = new EvtScrollview();
        guiPreviewArea = new EvtBox();
        guiShipNameFieldLabel = new EvtLabel();
        guiShipNameField = new EvtTextField();
        guiSaveLoadButton = new EvtButton();
        guiEditShipButton = new EvtButton();
        guiCancelButton = new EvtButton();
        guiDeleteButton = new EvtButton();

        // setup contents
        guiWindowFrame.content = GUIContent.none;
        guiHeading.content = GUIContent.none;
        guiShipListBackground.content = GUIContent.none;
        guiPreviewArea.content = GUIContent.none;        
        guiShipNameFieldLabel.content = new GUIContent("Ship name:");
        guiSaveLoadButton.content = new GUIContent();
        guiEditShipButton.content = new GUIContent();
        guiCancelButton.content = new GUIContent();
        guiDeleteButton.content = new GUIContent();

        // setup events
        guiShipNameField.TextChanged += ShipNameFieldChanged;
        guiSaveLoadButton.Pressed += new ButtonEvent(SaveLoadButtonPressed);
        guiEditShipButton.Pressed += EditShipButtonPressed;
        guiCancelButton.Pressed += CancelButtonPressed;
        guiDeleteButton.Pressed += DeleteButtonPressed;

        guiShipList.autoResize = true;
        // Restricts the typed name to basic alphanumerics and to ShipBlueprint.MaxShipNameLength.
        guiShipNameField.basicAlphaNumeric = true;
        guiShipNameField.maxLength = ShipBlueprint.MaxShipNameLength;

        // add all top-level widgets to our guiWindow
        guiWindow = new EvtWindow();
        guiWindow.AddWidget(guiWindowFrame);
        guiWindow.AddWidget(guiShipListBackground);
        guiWindow.AddWidget(guiShipList);
        guiWindow.AddWidget(guiPreviewArea);
        guiWindow.AddWidget(guiHeading);
        guiWindow.AddWidget(guiShipNameFieldLabel);
        guiWindow.AddWidget(guiShipNameField);
        guiWindow.AddWidget(guiSaveLoadButton);
        guiWindow.AddWidget(guiCancelButton);
        guiWindow.AddWidget(guiDeleteButton); 

        guiWindow.Movable = false;
    }

    /// <summary>
    /// Styles are read from the current skin on every call. The window is centred: a screen 1280
    /// wide and a window 800 wide give x = 240. The heading height is measured with a sample string
    /// at the padded width.
    /// </summary>
    private void UpdateGUI()
    {
        // update styles
        guiWindowFrame.style = settings.CurrentSkin.FindStyle("WindowBG");
        guiHeading.style = settings.CurrentSkin.FindStyle("HeaderDialog");
        guiShipListBackground.style = settings.CurrentSkin.FindStyle("BoxWindow");
        guiPreviewArea.style = settings.CurrentSkin.FindStyle("BoxWindow");
        guiShipNameFieldLabel.style = settings.CurrentSkin.FindStyle("label");
        guiShipNameField.style = settings.CurrentSkin.FindStyle("textfield");
        guiSaveLoadButton.enabledStyle = settings.CurrentSkin.FindStyle("ButtonOK");
        guiSaveLoadButton.disabledStyle = settings.CurrentSkin.FindStyle("ButtonOKDisabled");
        guiEditShipButton.enabledStyle = settings.CurrentSkin.FindStyle("ButtonEdit");
        guiEditShipButton.disabledStyle = settings.CurrentSkin.FindStyle("ButtonEditDisabled");
        guiCancelButton.enabledStyle = settings.CurrentSkin.FindStyle("ButtonExit");
        guiDeleteButton.enabledStyle = settings.CurrentSkin.FindStyle("ButtonDelete");
        guiDeleteButton.disabledStyle = settings.CurrentSkin.FindStyle("ButtonDeleteDisabled");

        RectOffset windowPadding = guiWindowFrame.style.padding;

        // compute dialog size and position
        Rect position = new Rect(
            0f,
            0f,
            settings.WindowWidth - windowPadding.horizontal,
            settings.WindowHeight - windowPadding.vertical);

        guiWindowFrame.position = new Rect(0f, 0f, settings.WindowWidth, settings.WindowHeight);
        guiWindow.position = new Rect(
            (EvtWidgetManager.Width - settings.WindowWidth) / 2,
            (EvtWidgetManager.Height - settings.WindowHeight) / 2,
            settings.WindowWidth,
            settings.WindowHeight);

        float headingHeight = guiHeading.style.CalcHeight(new GUIContent("SaveLoad Ship As"), position.width);
        guiHeading.position = new Rect(0f, 0f, position.width, headingHeight);
        guiShipListBackground.position = settings.ShipListBackground;
        guiShipList.position = settings.ShipList;

        guiPreviewArea.position = settings.PreviewArea;
        guiShipNameFieldLabel.position = settings.ShipNameLabel;
        // Browse uses its own layout, which includes the Edit button; Save and Load share a layout
        // that doesn't place Edit.
        if (status == DialogMode.Browse)
        {
            guiShipNameField.position = settings.BrowseLayout.ShipNameField;
            guiSaveLoadButton.position = settings.BrowseLayout.OKButton;
            guiEditShipButton.position = settings.BrowseLayout.EditButton;
            guiCancelButton.position = settings.BrowseLayout.CancelButton;
            guiDeleteButton.position = settings.BrowseLayout.DeleteButton;
        }
        else
        {
            guiShipNameField.position = settings.SaveLoadLayout.ShipNameField;
            guiSaveLoadButton.position = settings.SaveLoadLayout.SaveLoadButton;
            guiCancelButton.position = settings.SaveLoadLayout.CancelButton;
            guiDeleteButton.position = settings.SaveLoadLayout.DeleteButton;
        }
        // Recomputes each row's y from its index with the current settings, keeping x and size.
        foreach (var element in listItems)
        {
            Rect itemPosition = new Rect(
                element.Key.position.x,
                (settings.ListButtonHeight + settings.ListButtonOffset) * element.Value.Index,
                element.Key.position.width,
                element.Key.position.height);
            element.Key.position = itemPosition;
        }
    }

    #endregion Update GUI

    #endregion Misc
    #region Members

    public enum DialogMode
    {
        Save,
        Load,
        Browse
    };


    /// <summary>
    /// Set only by ShowSaveDialog; it is the blueprint that SaveShip renames and writes.
    /// </summary>
    private ShipBlueprint shipToSave;
    /// <summary>
    /// Maps each row toggle to its item. It is rebuilt on each show or reload and emptied on close.
    /// </summary>
    private Dictionary<EvtToggle, ListItem> listItems;
    private ListItem selectedItem;
    /// <summary>
    /// The toggle currently switched on, so the next selection can switch it off.
    /// </summary>
    private EvtToggle lastSelected;
    /// <summary>
    /// The current mode; it selects the list setup, the heading, the tooltips and the OK action.
    /// </summary>
    private DialogMode status;

    private ShipBuilder shipBuilder;
    private bool unlimitedModules;
    private GameObject previewCamera;
    private RenderTexture previewRenderTexture;

    private bool markNonAffordable;
    /// <summary>
    /// Blueprint to preselect in Browse mode. The Edit button also opens it when no enabled item is
    /// selected.
    /// </summary>
    private ShipBlueprint autoSelect;

    #region Dialog data

    // whether confirm dialog is visible (used to block input handling while it is visible)
    private bool dialogVisible;

    #endregion Dialog data

    #region GUI members

    private EvtWindow guiWindow;
    private EvtBox guiWindowFrame;
    private EvtLabel guiHeading;
    private EvtBox guiShipListBackground;
    private EvtScrollview guiShipList;
    private EvtBox guiPreviewArea;
    private EvtLabel guiShipNameFieldLabel;
    private EvtTextField guiShipNameField;
    private EvtButton guiSaveLoadButton;
    private EvtButton guiEditShipButton;
    private EvtButton guiCancelButton;
    private EvtButton guiDeleteButton;

    #endregion GUIMembers

    #endregion Members
}
