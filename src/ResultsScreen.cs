using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Results screen shown after a chapter ends. The static fields carry the results across the scene
/// load, so ShowResults must run before this scene starts.
/// </summary>
public class ResultsScreen : MonoBehaviour {
	// Offset for the completed level index - we want to start with
	// level zero, not 1, so we'll subtract 1.
	private const int levelIndexAdjustment = -1;
	public Transform ShipRenderPosition;
	public Transform ModuleRenderPosition;
	public ShipBuilder ShipBuilder;
	public Camera MainCamera;
	
	// Parameters from LevelPickupTracker.LevelDone()
	static int completedLevelIndex;
	static int nextLevelIndex;
	static int pickupsFound;
	static int maxPickups;
	static TimeSpan completionTime;
	
	// Data
	static GUIData_ResultsScreen settings;
	
	// My assets
	Camera previewCamera;
	RenderTexture previewTexture;
	SaveLoadDialog browseDialog;
	public int ItemSize = 32;
	
	// Store a few camera options
	Vector3 cameraPosition;
	Quaternion cameraRotation;
	bool cameraOrthographic;
	float cameraOrthographicSize;
	
	// GUI Stuff
	EvtWindow guiWindow;
	EvtBox guiWindowFrame;
	EvtLabel guiHeading;
	EvtBox guiPreviewArea;
	EvtBox guiStatsFrame;
	EvtLabel guiStatsHeading;
	EvtLabel guiStatsText;
	EvtLabel guiStatsNumbers;
	EvtBox guiPartsFrame;
	EvtLabel guiPartsHeader;
	List<CollectedModule> collectedModules;
	List<RenderTexture> renderTextures;
	EvtButton guiNextButton;
	EvtButton guiReplayButton;
	EvtButton guiMenuButton;
	EvtButton guiBrowseButton;
	EvtButton guiEditButton;
	EvtToggle guiUseTimer;
	
	#region Setup
	
	/// <summary>
	/// Stores the results statically, then loads the "ResultsScreen" scene, whose instance reads
	/// them in Start. Throws if currentShip is null, since Start refuses to run without a ship.
	/// </summary>
	public static void ShowResults(ShipBlueprint currentShip, int completedLevelIndex, int nextLevelIndex, 
		int pickupsFound, int maxPickups, TimeSpan completionTime)
	{
		if (currentShip == null) {
			throw new ArgumentNullException("currentShip");
		}

		AutomaticShipLoader.ShipToUseInNextLevel = currentShip;
		ResultsScreen.completedLevelIndex = completedLevelIndex;
		ResultsScreen.nextLevelIndex = nextLevelIndex;
		ResultsScreen.pickupsFound = pickupsFound;
		ResultsScreen.maxPickups = maxPickups;
		ResultsScreen.completionTime = completionTime;
		
		Application.LoadLevel("ResultsScreen");
	}

	private void Start ()
	{
		if (AutomaticShipLoader.ShipToUseInNextLevel == null) {
			// Starting this scene directly, without ShowResults, leaves no ship to preview or pass
			// on.
			throw new InvalidOperationException(
				"Can only use the ResultsScreen object if a ship for the next level is set. Use ResultsScreen.ShowResults to set it.");
		}
		Utility.EnsureOneInstance<ResultsScreen>();
		
		// load our data from the resources/data folder
		if (settings == null) {
			// Loaded once and kept in a static field, so later visits to this scene reuse the same
			// settings asset.
			settings = Resources.Load("Data/ResultsScreenData", typeof(GUIData_ResultsScreen)) as GUIData_ResultsScreen;
		}
		
		// Order matters: the camera must exist before Show renders previews, and UpdateGUI must
		// set styles and positions before Show reads the preview area's padding and size.
		SetupCamera();
		SetupGUI();
		UpdateGUI();
		MusicHandler.StartMusic();
		Show();
	}
	
	// Renders the current ship to a texture that can be drawn

	private void RenderShipPreview() {
		RectOffset padding = guiPreviewArea.style.padding;
		// Texture size is the preview box minus its padding, so it depends on UpdateGUI having run
		// first.
		int width = (int)(guiPreviewArea.width - padding.horizontal);
		int height = (int)(guiPreviewArea.height - padding.vertical);
		
		// Each Show makes a new texture, so the previous one is released first to avoid piling up
		// GPU memory.
		if (previewTexture != null) previewTexture.Release();
		previewTexture = new RenderTexture(width, height, 24);
		
		ShipPreview.RenderShipPreview(previewTexture, previewCamera, AutomaticShipLoader.ShipToUseInNextLevel, ShipRenderPosition.position);
	
		guiPreviewArea.content = new GUIContent(previewTexture);
	}
	
	private void SetupCamera()
	{
		// Setup the camera which will render the preview.
		previewCamera = Utility.CreateComponent<Camera>("ResultsScreenPreviewCamera");
		// Disabled so it never renders on its own; the preview helpers render it into textures on
		// demand.
		previewCamera.enabled = false;	// manual render only.
		previewCamera.orthographic = true;
		previewCamera.clearFlags = CameraClearFlags.Solid;
		previewCamera.backgroundColor = Color.clear;
		// Snapshot of the main camera taken at start, so ShipChanged and Show can put it back
		// after the builder or browse dialog moves it.
		cameraPosition = MainCamera.transform.position;
		cameraRotation = MainCamera.transform.rotation;
		cameraOrthographic = MainCamera.orthographic;
		cameraOrthographicSize = MainCamera.orthographicSize;
	}
	
	// Changes the GUI.
	private void SetupGUI() {
		// Create our widgets.
		guiWindowFrame	= new EvtBox();	// this must be first to appear behind all other widgets!
		guiHeading		= new EvtLabel();
		guiPreviewArea	= new EvtBox();
		guiStatsFrame	= new EvtBox();
		guiStatsHeading	= new EvtLabel();
		guiStatsText	= new EvtLabel();
		guiStatsNumbers	= new EvtLabel();
		guiPartsFrame	= new EvtBox();
		guiPartsHeader	= new EvtLabel();
		guiNextButton	= new EvtButton();
		guiReplayButton	= new EvtButton();
		guiMenuButton	= new EvtButton();
		guiBrowseButton	= new EvtButton();
		guiEditButton	= new EvtButton();
		guiUseTimer		= new EvtToggle();
		
		// Time is stored outside the GUI components because format is a little complex.
		string timeFormatted = string.Format("{0:00}:{1:00}:{2:00}", 
		                                     (int)completionTime.TotalMinutes, completionTime.Seconds, completionTime.Milliseconds / 10);
		
		// Set our content.
		guiWindowFrame.content	 = GUIContent.none;
		guiHeading.content	 	 = new GUIContent("Chapter Finished!");
		guiPreviewArea.content	 = GUIContent.none;
		guiStatsFrame.content	 = GUIContent.none;
		// completedLevelIndex 5 is shown as "Chapter 4".
		guiStatsHeading.content	 = new GUIContent("Chapter " + (completedLevelIndex + levelIndexAdjustment) + " results");
		guiStatsText.content	 = new GUIContent("Pickups:\nTime:\n");
		guiStatsNumbers.content  = new GUIContent(pickupsFound + "/" + maxPickups + "\n" + timeFormatted);
		guiPartsFrame.content	 = GUIContent.none;
		guiPartsHeader.content	 = new GUIContent("Total Parts");
		guiNextButton.content	 = new GUIContent(string.Empty, TimedTooltip.TooltipPrefix + settings.NextTooltip);
		guiReplayButton.content  = new GUIContent(string.Empty, TimedTooltip.TooltipPrefix + settings.ReplayTooltip);
		guiMenuButton.content	 = new GUIContent(string.Empty, TimedTooltip.TooltipPrefix + settings.MenuTooltip);
		guiBrowseButton.content  = new GUIContent(string.Empty, TimedTooltip.TooltipPrefix + settings.BrowseTooltip);
		guiEditButton.content	 = new GUIContent(string.Empty, TimedTooltip.TooltipPrefix + settings.EditTooltip);
		guiUseTimer.content		 = new GUIContent(settings.UseTimerText, TimedTooltip.TooltipPrefix + settings.UseTimerTooltip);
		guiUseTimer.toggleValue  = GameTimer.Visible;
		
		// Set our event handlers.
		guiNextButton.Pressed		+= NextButtonPressed;
		guiReplayButton.Pressed		+= ReplayButtonPressed;
		guiMenuButton.Pressed		+= MenuButtonPressed;
		guiBrowseButton.Pressed		+= BrowseButtonPressed;
		guiEditButton.Pressed		+= EditButtonPressed;
		guiUseTimer.ValueChanged	+= guiUseTimer_ValueChanged;
		
		// Create window and add widgets.
		guiWindow = new EvtWindow();
		
		guiWindow.AddWidget(guiWindowFrame);
		guiWindow.AddWidget(guiHeading);
		guiWindow.AddWidget(guiPreviewArea);
		guiWindow.AddWidget(guiStatsFrame);
		guiWindow.AddWidget(guiStatsHeading);
		guiWindow.AddWidget(guiStatsText);
		guiWindow.AddWidget(guiStatsNumbers);
		guiWindow.AddWidget(guiPartsFrame);
		guiWindow.AddWidget(guiPartsHeader);
		guiWindow.AddWidget(guiNextButton);
		guiWindow.AddWidget(guiReplayButton);
		guiWindow.AddWidget(guiMenuButton);
		guiWindow.AddWidget(guiUseTimer);
		
		int levelCompleted = completedLevelIndex + levelIndexAdjustment;
		// Browse and Edit appear only after the fifth chapter by index, or once level 4 is
		// recorded as completed in the profile.
		if (levelCompleted > 3 || Profiles.IsLevelCompleted(4)) {
			guiWindow.AddWidget(guiBrowseButton);
			guiWindow.AddWidget(guiEditButton);
		}
		
		// Setup our save file dialog.
		browseDialog = new SaveLoadDialog();
		// Loading a ship and cancelling both end in Show, which brings the hidden window back.
		browseDialog.OnShipLoaded += ShipChanged;
		browseDialog.OnCanceled += BrowseDialogCanceled;
	}

	private void guiUseTimer_ValueChanged (IEvtWidget sender, bool value)
	{
		// Saved to the profile and applied to the running timer, so the choice persists.
		Profiles.UseTimer(value);
		GameTimer.Visible = value;
	}

	/// <summary>
	/// Refreshes the GUI.
	/// </summary>
	private void UpdateGUI() {
		// Set our styles.
		guiWindowFrame.style	 = settings.CurrentSkin.FindStyle("WindowBG");
		guiHeading.style		 = settings.CurrentSkin.FindStyle("HeaderDialog");
		guiPreviewArea.style	 = settings.CurrentSkin.FindStyle("BoxWindow");
		guiStatsFrame.style		 = settings.CurrentSkin.FindStyle("BoxWindow");
		guiStatsHeading.style	 = settings.CurrentSkin.FindStyle("ResultsHeader");
		guiStatsText.style		 = settings.CurrentSkin.FindStyle("label");
		guiStatsNumbers.style	 = settings.CurrentSkin.FindStyle("label");
		guiPartsFrame.style		 = settings.CurrentSkin.FindStyle("ResultPartsFrame");
		guiUseTimer.style		 = settings.CurrentSkin.FindStyle(settings.UseTimerStyle);
		
		guiPartsHeader.style	 = guiStatsHeading.style;
		
		guiNextButton.enabledStyle		= settings.CurrentSkin.FindStyle(settings.NextButtonStyle);
		guiReplayButton.enabledStyle	= settings.CurrentSkin.FindStyle(settings.ReplayButtonStyle);
		guiMenuButton.enabledStyle		= settings.CurrentSkin.FindStyle(settings.MenuButtonStyle);
		guiBrowseButton.enabledStyle	= settings.CurrentSkin.FindStyle(settings.BrowseShipsButtonStyle);
		guiEditButton.enabledStyle		= settings.CurrentSkin.FindStyle(settings.EditButtonStyle);
		
		// Set the positions.
		RectOffset windowPadding	= guiWindowFrame.style.padding;
		// Inner area left for child widgets once the frame's padding is removed.
		Rect childMaxWidth			= new Rect(0, 0, settings.WindowWidth - windowPadding.horizontal, settings.WindowHeight - windowPadding.vertical);
		guiWindowFrame.position		= new Rect(0,0, settings.WindowWidth, settings.WindowHeight);
		// Centres the window on the widget manager's screen area.
		guiWindow.position			= new Rect((EvtWidgetManager.Width - settings.WindowWidth) / 2f, (EvtWidgetManager.Height - settings.WindowHeight) / 2f, settings.WindowWidth, settings.WindowHeight);
		
		// Only the width of the heading needs to be set by us, it's the height calculations that were unknown.
		float calcHeight			= guiHeading.style.CalcHeight(new GUIContent("SaveLoad Ship As"), childMaxWidth.width);
		guiHeading.position			= new Rect(0, 0, childMaxWidth.width, calcHeight);
		
		guiPreviewArea.position		= settings.PreviewArea;
		guiStatsFrame.position		= settings.StatsFrame;
		guiStatsHeading.position	= settings.StatsHeader;
		guiStatsText.position		= settings.StatsText;
		guiStatsNumbers.position	= settings.StatsNumbers;
		guiNextButton.position		= settings.NextButton;
		guiReplayButton.position	= settings.ReplayButton;
		guiMenuButton.position		= settings.MenuButton;
		guiBrowseButton.position	= settings.BrowseShipsButton;
		guiEditButton.position		= settings.EditButton;
		guiUseTimer.position		= settings.UseTimerPosition;
		
		guiPartsFrame.position		= settings.PartsFrame;
		// The header sits at the top-left of the parts frame, and the item grid starts just below
		// it.
		guiPartsHeader.position		= new Rect(guiPartsFrame.x, guiPartsFrame.y, settings.PartsHeader.Width, settings.PartsHeader.Height);
	}
	
	/// <summary>
	/// Calls RenderModules() but also calculates box positions and renders them.
	/// </summary>
	private void RenderCollectedParts() {
		// Get our list of modules.
		List<ShipModuleSB> modules = GetSortedModules();
		
		// Fetch our styles.
		GUIStyle boxStyle	= settings.CurrentSkin.FindStyle("ResultsPartBox");
		GUIStyle textStyle	= settings.CurrentSkin.FindStyle("ResultsPartBoxText");
		
		// Render all our module textures to the modules list - this must happen first because the positioning
		// code below requires the number of modules collected.
		// cleanup some old stuff first
		RectOffset partsListPadding = guiPartsFrame.style.padding;
		int rows = settings.PartRows;
		int boxSize = ItemSize;
		RenderModules(modules, boxSize);
		CleanupCollectedModules();
		collectedModules = new List<CollectedModule>(modules.Count);
		
		// Setup our boxes and text
		int startX = (int)(guiPartsFrame.x + partsListPadding.left);
		int startY = (int)(guiPartsFrame.y + partsListPadding.top + guiPartsHeader.height);
		for (int i = 0; i < modules.Count; i++) {
			CollectedModule module = new CollectedModule(guiWindow, renderTextures[i], boxStyle, textStyle);
			// Despite its name, rows is the number of items per line. With rows = 4, item 5 lands
			// in column 1 of line 1, each step being boxSize plus PartsOffset.
			int itemX = startX + (i % rows * (boxSize + settings.PartsOffset));
			int itemY = startY + (i / rows * (boxSize + settings.PartsOffset));

			// Set the size/position
			module.Position = new Point(itemX, itemY);
			module.Size = boxSize;
			// Shows the lifetime total for this module type from the profile, not just what this
			// chapter found.
			module.ModuleCount = Profiles.ModuleTracker.GetTotalModuleCount(modules[i]);
			
			// Take note.
			collectedModules.Add(module);
		}
	}

	/// <summary>
	/// Performs the actual rendering and black box layout.
	/// </summary>
	/// <param name='modules'>
	/// Modules.
	/// </param>
	/// <param name='boxSize'>
	/// Box size.
	/// </param>
	private void RenderModules(List<ShipModuleSB> modules, int boxSize) {
		// Cleanup
		CleanupModuleRenderTextures();
		
		// Setup
		renderTextures = new List<RenderTexture>(modules.Count);
		foreach (ShipModuleSB module in modules) {
			// Setup texture
			RenderTexture renderTexture = new RenderTexture(boxSize, boxSize, 24);
			renderTexture.useMipMap = true;
			renderTexture.Create();
			renderTextures.Add(renderTexture);
			ShipPreview.RenderModulePreview(renderTexture, previewCamera, module, ModuleRenderPosition.position);
		}
	}
	
	#endregion
	
	/// <summary>
	/// Returns the list of collected modules.
	/// </summary>
	private List<ShipModuleSB> GetSortedModules() {
		// Order follows the profile's list unchanged; no sort happens here.
		List<ShipBuilderModuleTracker.Module> fromTracker = Profiles.GetAvailableModules();
		List<ShipModuleSB> modules = new List<ShipModuleSB>(fromTracker.Count);
		
		// Convert to a simple list.
		foreach (ShipBuilderModuleTracker.Module module in fromTracker) {
			modules.Add(module.ShipModule);
		}
		
		return modules;
	}
	
	// Logic to update the GUI animation and states
	
	private void Awake() {
		// Widgets left from the previous scene are dropped, as NewMainMenu does.
		EvtWidgetManager.Initialize();
		EvtWidgetManager.RemoveAllWidgets();
	}
	
	private void OnGUI() {
		EvtWidgetManager.UpdateGUI();
	}
	
	private void Update() {
		EvtWidgetManager.Update();
		// Keep the GUI updated for easy developing
		UpdateGUI();
		
		// Use the browse dialog's update routine
		browseDialog.Update();
	}
	
	#region GUI Event handlers

	private void NextButtonPressed(IEvtWidget sender) {
		ChangeLevel(nextLevelIndex);
	}
	
	private void ReplayButtonPressed(IEvtWidget sender) {
		ChangeLevel(completedLevelIndex);
	}
	
	private void MenuButtonPressed (IEvtWidget sender)
	{
		// Scene index 1 is the menu scene that the splash screen also loads.
		Application.LoadLevel(1);
	}
	
	private void BrowseButtonPressed(IEvtWidget sender) {
		// Show the dialog in browse mode
		browseDialog.ShowBrowseDialog(ShipBuilder, true, false, AutomaticShipLoader.ShipToUseInNextLevel);
		Hide();
	}
	
	private void EditButtonPressed (IEvtWidget sender)
	{
		// Render the background image.
		RenderTexture backgroundTexture = ShipBuilder.RenderBackgroundImage(Camera.mainCamera);
		
		// Load the current ship
		ShipBuilder.EnterBuilderMode(ShipChanged, AutomaticShipLoader.ShipToUseInNextLevel, null, false, backgroundTexture);
		Hide();
	}
	
	/// <summary>
	/// Show the stats screen, no matter what the dialog state was when the dialog was shown.
	/// </summary>
	private void BrowseDialogCanceled() {
		Show();
	}
	
	/// <summary>
	/// Stores the new ship and shows the stats screen again.
	/// </summary>
	private void ShipChanged(ShipBlueprint loadedShipBlueprint) {
		// The chosen ship replaces the one the next level will use.
		AutomaticShipLoader.ShipToUseInNextLevel = loadedShipBlueprint;
		
		// Reset our camera to where it was before
		MainCamera.transform.position	= cameraPosition;
		MainCamera.transform.rotation	= cameraRotation;
		MainCamera.orthographic			= cameraOrthographic;
		MainCamera.orthographicSize		= cameraOrthographicSize;
		
		Show();
	}
	
	#endregion
	
	private void ChangeLevel(int levelIndex) {
		// ShowIntro is started before Cleanup, so textures and widgets are freed only after the
		// move is under way.
		LevelIntroText.ShowIntro(levelIndex);
		Cleanup();
	}
	
	/// <summary>
	/// Removes the GUI window from the screen.
	/// </summary>
	private void Hide() {
		EvtWidgetManager.RemoveWidget(guiWindow);
	}
	
	/// <summary>
	/// Adds the GUI window to the screen.
	/// </summary>
	private void Show() {
		// Show re-renders the ship and parts each time, so a changed ship or new counts appear
		// after browsing or editing.
		Cursor.Visible = true;
		RenderShipPreview();
		RenderCollectedParts();
		MainCamera.transform.position = cameraPosition;
		MainCamera.transform.rotation = cameraRotation;
		EvtWidgetManager.AddWidget(guiWindow);
	}
	
	// Cleanup methods - Unity doesn't like our allocations
	#region Cleanup methods
	
	private void CleanupCollectedModules() {
		if (collectedModules != null) {
			foreach (CollectedModule module in collectedModules) {
				module.Cleanup();
			}
			collectedModules.Clear();
		}
	}
	
	private void CleanupModuleRenderTextures() {
		if (renderTextures != null) {
			foreach (RenderTexture texture in renderTextures) {
				texture.Release();
			}
			renderTextures.Clear();
		}
	}
	
	private void Cleanup() {
		CleanupCollectedModules();
		CleanupModuleRenderTextures();
		// Assumes Show has run at least once; previewTexture is never null-checked here.
		previewTexture.Release();
		EvtWidgetManager.RemoveWidget(guiWindow);
	}
	
	#endregion
	
	#region Embedded classes
	
	/// <summary>
	/// Widget wrapper so we don't have to process a list of widgets per module element.
	/// </summary>
	private class CollectedModule {
		
		private EvtBox guiBox;
		private EvtLabel guiText;
		private EvtWindow parentWindow;
		private int moduleCount;
		
		public CollectedModule(EvtWindow parentWindow, Texture moduleImage, GUIStyle boxStyle, GUIStyle textStyle) {
			this.parentWindow = parentWindow;
			guiBox = new EvtBox();
			guiText = new EvtLabel();
			moduleCount = 1;
			
			// Set our content.
			guiBox.content = new GUIContent(moduleImage);
			guiText.content = new GUIContent(moduleCount.ToString());
			
			// Set our styles.
			guiBox.style = boxStyle;
			guiText.style = textStyle;
			
			// Add all the widgets.
			parentWindow.AddWidget(guiBox);
			parentWindow.AddWidget(guiText);
		}
		
		public int ModuleCount {
			get {
				return moduleCount;
			}
			set {
				moduleCount = value;
				guiText.content.text = moduleCount.ToString();
			}
		}
		
		public Point Position {
			get {
				return new Point((int)guiBox.x, (int)guiBox.y);
			}
			set {
				guiBox.x = value.x;
				guiBox.y = value.y;
				// The count label sits exactly over the box; its style decides where the number
				// shows inside it.
				guiText.x = value.x;
				guiText.y = value.y;
			}
		}
		
		public int Size {
			get {
				return (int)guiBox.width;
			}
			set {
				guiBox.width = value;
				guiBox.height = value;
				guiText.width = value;
				guiText.height = value;
			}
		}
		
		public void Cleanup() {
			parentWindow.RemoveWidget(guiBox);
			parentWindow.RemoveWidget(guiText);
		}
	}
	
	#endregion
}
