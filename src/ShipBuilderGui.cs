/*
 * Draws and drives the ship builder's screen each frame. The builder constructs it, and Controller
 * and Grid are assigned before CreateGui runs. CreateGui registers two panels with
 * EvtWidgetManager, and DestroyGui removes them. Update sends input either to the open save dialog
 * or to Escape and grid clicks, then refreshes the labels. A toolbox press sets the shared
 * selectedModule, which GridClicked places, while the saving flag switches input between the
 * panels and the dialog.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The ship builder's panels, toolbox and buttons, drawn through EvtWidgetManager and laid out from
/// the builder's ShipBuilderGUISettings. A click on the grid outside the panels places the chosen
/// module on that cell, or removes the module there.
/// </summary>
public class ShipBuilderGui
{
    /// <summary>
    /// CreateGui reads the controller at once, so both fields must be set before it is called.
    /// </summary>
    public ShipBuilderController Controller;
    public ShipBuilderGrid Grid;
    /// <summary>
    /// The ship as last saved or brought in; its name is the one the session ends with.
    /// </summary>
    public ShipBlueprint safeCopy;
    public string lastFilename;
    public bool DisableExitHotKey;

    private readonly ShipBuilder shipBuilder;
    private readonly ShipBuilderGUISettings settings;
    private GUISkin skin;
    private EvtGroup topPanel;
    private EvtGroup leftPanel;
    private EvtButton undoButton;
    private EvtButton redoButton;
    private EvtWidgetGrid toolBox;
    /// <summary>
    /// Stays null until a toolbox button is pressed; until then, clicks on empty cells add nothing.
    /// </summary>
    private ShipBuilderModuleTracker.Module selectedModule;
    private SaveLoadDialog saveDialog;
    /// <summary>
    /// True while the save dialog is open; it disables both panels and sends Update to the dialog.
    /// </summary>
    private bool saving;

    public ShipBuilderGui(ShipBuilder shipBuilder)
    {
        this.shipBuilder = shipBuilder;
        settings = shipBuilder.GuiSetup;
    }

    #region Setup

    public void CreateGui(GUISkin skin, List<ShipBuilderModuleTracker.Module> modules)
    {
        // Must be stored before CreatePanel and AddButton, which look up their styles in it.
        this.skin = skin;
        ShipBlueprint current = Controller.GetCurrentBlueprint();
        safeCopy = current.Clone();

        SBGUIButtons buttons = settings.ButtonLayout;
        topPanel = CreatePanel(settings.TopPanelLayout);
        // Undo and redo are kept so UpdateWidgets can enable them; Save and Done never change.
        undoButton = AddButton(topPanel, "Undo", buttons.Undo, delegate { Controller.Undo(); });
        redoButton = AddButton(topPanel, "Redo", buttons.Redo, delegate { Controller.Redo(); });
        AddButton(topPanel, "Save", buttons.Save, SavePressed);
        AddButton(topPanel, "Done", buttons.Done, delegate { shipBuilder.ExitBuilderMode(); });

        leftPanel = CreatePanel(settings.LeftPanelLayout);
        toolBox = new EvtWidgetGrid();
        toolBox.position = settings.ToolBoxLayout.Position;
        toolBox.ItemWidth = buttons.ModuleButtonSize.x;
        toolBox.ItemHeight = buttons.ModuleButtonSize.y;
        toolBox.ItemSpacing = buttons.ModuleButtonSpacing;
        foreach (ShipBuilderModuleTracker.Module module in modules)
        {
            EvtButton item = new EvtButton();
            // The tracker entry rides in Tag, and ModulePressed and UpdateWidgets get it back by
            // casting.
            item.Tag = module;
            item.Pressed += ModulePressed;
            toolBox.Items.Add(item);
        }
        leftPanel.Add(toolBox);
        // The toolbox buttons were created without text, so labels and undo state are filled in
        // now.
        UpdateWidgets();
    }

    private EvtGroup CreatePanel(GuiLayoutData layout)
    {
        EvtGroup panel = new EvtGroup();
        panel.position = layout.Position;
        EvtBox background = new EvtBox();
        // The background starts at the panel's own origin and matches its layout size.
        background.position = new Rect(0f, 0f, layout.Position.width, layout.Position.height);
        background.style = skin.FindStyle("BuilderPanel");
        panel.Add(background);
        // Only the panels are registered; their buttons and toolbox hang under them, and
        // DestroyGui removes just these two.
        EvtWidgetManager.AddWidget(panel);
        return panel;
    }

    private EvtButton AddButton(EvtGroup panel, string text, Rect position, ButtonEvent pressed)
    {
        EvtButton button = new EvtButton();
        button.content = new GUIContent(text);
        button.position = position;
        button.enabledStyle = skin.FindStyle("BuilderButton");
        button.Pressed += pressed;
        panel.Add(button);
        return button;
    }

    public void DestroyGui()
    {
        EvtWidgetManager.RemoveWidget(topPanel);
        EvtWidgetManager.RemoveWidget(leftPanel);
    }

    #endregion

    #region Update

    public void Update()
    {
        // Set every frame, so the panels come back as soon as saving clears.
        topPanel.enabled = leftPanel.enabled = !saving;
        if (saving)
        {
            saveDialog.Update();
            // Skipping the rest keeps a click inside the dialog from editing the grid.
            return;
        }
        if (Input.GetKeyDown(KeyCode.Escape) && !DisableExitHotKey)
        {
            shipBuilder.ExitBuilderMode();
            return;
        }
        if (Input.GetMouseButtonDown(0))
        {
            // Every left click goes to GridClicked, which drops clicks on either panel itself.
            GridClicked(Input.mousePosition);
        }
        // Runs after any click, so counts follow edits, undo and redo.
        UpdateWidgets();
    }

    /// <summary>
    /// Shows how many of each module are left and which one is chosen, and whether there is
    /// anything to undo or redo.
    /// </summary>
    private void UpdateWidgets()
    {
        undoButton.buttonEnabled = Controller.CanUndo;
        redoButton.buttonEnabled = Controller.CanRedo;
        foreach (EvtButton item in toolBox.Items)
        {
            ShipBuilderModuleTracker.Module module = (ShipBuilderModuleTracker.Module)item.Tag;
            string moduleName = module.ShipModule.Blueprint.Name;
            // For example, with 3 "Thruster" modules owned and 1 on the ship outside the root, the
            // label reads "Thruster: 2 left".
            string left = shipBuilder.ModuleTracker.UnlimitedModules ? "unlimited" :
                (shipBuilder.ModuleTracker.GetTotalModuleCount(module.ShipModule) - Controller.CountOnShip(moduleName)) + " left";
            item.content = new GUIContent(moduleName + ": " + left);
            item.enabledStyle = skin.FindStyle(module == selectedModule ? "ModuleButtonSelected" : "ModuleButton");
        }
    }

    /// <summary>
    /// Turns a click outside the panels into a grid cell through the camera, at the grid's depth.
    /// </summary>
    private void GridClicked(Vector3 mouse)
    {
        // The panel rects are in GUI space, so the mouse point is converted before it is tested
        // against them.
        Vector2 guiPoint = EvtWidgetManager.ScreenToGUIPoint(mouse);
        if (settings.TopPanelLayout.Position.Contains(guiPoint) || settings.LeftPanelLayout.Position.Contains(guiPoint))
        {
            return;
        }
        Camera camera = Camera.main;
        Vector3 gridPosition = Grid.transform.position;
        // The depth is the camera-to-grid distance along z, so the point lands on the grid's
        // plane; with the camera at z -10 and the grid at 0, the depth is 10.
        Vector3 world = camera.ScreenToWorldPoint(new Vector3(mouse.x, mouse.y, gridPosition.z - camera.transform.position.z));
        Vector3 local = (world - gridPosition) / ShipBuilderGrid.CellSize;
        // This rounds to the nearest cell centre: a click 3.2 and -0.9 units from the grid gives
        // 1.6 and -0.45, which is cell (2, 0).
        Point cell = new Point(Mathf.RoundToInt(local.x), Mathf.RoundToInt(local.y));

        // An occupied cell is removed (RemoveModule refuses the root), and an empty one gets the
        // selected module. Having no selection, or a refused edit, plays the cancel sound instead
        // of the confirm sound.
        bool changed = Controller.HasModule(cell)
            ? Controller.RemoveModule(cell)
            : selectedModule != null && Controller.AddModule(selectedModule.ShipModule.Blueprint, cell);
        (changed ? shipBuilder.ConfirmSound : shipBuilder.CancelSound).Play();
    }

    #endregion

    #region Events

    private void ModulePressed(IEvtWidget sender)
    {
        selectedModule = (ShipBuilderModuleTracker.Module)((EvtButton)sender).Tag;
        shipBuilder.SelectSound.Play();
    }

    private void SavePressed(IEvtWidget sender)
    {
        // The dialog is made once and its handlers are attached only then, so repeated saves don't
        // subscribe twice.
        if (saveDialog == null)
        {
            saveDialog = new SaveLoadDialog();
            saveDialog.OnShipSaved += ShipSaved;
            saveDialog.OnCanceled += delegate { saving = false; };
        }
        saving = true;
        // The dialog gets a clone; the current blueprint takes the name and Saved flag only in
        // ShipSaved.
        saveDialog.ShowSaveDialog(shipBuilder, Controller.GetCurrentBlueprint().Clone());
    }

    /// <summary>
    /// The dialog has written a copy of the current blueprint under the name; the current blueprint
    /// takes the name and is now the safe copy.
    /// </summary>
    private void ShipSaved(string shipName)
    {
        saving = false;
        ShipBlueprint current = Controller.GetCurrentBlueprint();
        // Changed in place rather than through the controller, so saving adds no undo step; the
        // next edit's Do sets Saved back to false.
        current.Name = shipName;
        current.Saved = true;
        // Cloned after the name and flag are set, so the safe copy carries both.
        safeCopy = current.Clone();
    }

    #endregion
}
