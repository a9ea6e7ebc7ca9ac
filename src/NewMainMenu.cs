/// <summary>
/// Main menu script supporting multiple screens
/// </summary>
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using System;

/// <summary>
/// Runs the front-end menu. It builds event-driven widgets from per-screen setup objects, moves the
/// main camera between named locator objects for each menu state, and sends button presses to
/// settings, profile, ship-building and level-loading actions. Awake prepares the widget manager
/// and the ship load dialog. Start reads the available resolutions, then builds, fills, adds and
/// binds the GUI. SetState handles every screen change by starting a camera transition and showing
/// one screen's widgets; Update advances that transition each frame, and OnGUI tints all widgets
/// with the transition colour so they fade in as the camera arrives.
/// </summary>
public class NewMainMenu : MonoBehaviour
{
    #region Fields and Enums

    /// <summary>
    /// Used to store what level to go to when fading out the menu
    /// </summary>
    private int mNextLevel;

    // do not show evt gui stuff while this is true
    private bool inShipBuilder;


    // Camera.mainCamera transition variables
    #region transition variables
    private bool mInTransition;
    /// <summary>
    /// Progress of the current camera transition. Update moves it from 0 toward 1, and it drives
    /// both the position/rotation interpolation and the widget alpha.
    /// </summary>
    private float mTransitionTimer;
    /// <summary>
    /// Seconds a normal (non-slow) transition takes. Update adds Time.deltaTime divided by this
    /// value to the timer each frame.
    /// </summary>
    public float mTransitionTime;
    /// <summary>
    /// When set, Update eases the timer with SmoothDamp instead of advancing it linearly. SetState
    /// clears it, and the two-argument SetState sets it again.
    /// </summary>
    private bool mTransitionSlow;
    /// <summary>
    /// Assigned to GUI.color in OnGUI, so its alpha fades every widget together. SetState zeroes
    /// the alpha and Update raises it with the timer.
    /// </summary>
    private Color mTransitionColor = Color.white;
    /// <summary>
    /// Velocity state that Mathf.SmoothDamp reads and writes through its ref parameter. It is reset
    /// to zero when a transition ends, so the next slow transition starts from rest.
    /// </summary>
    private float mTransitionSlowSpeed;
    /// <summary>
    /// Smoothing time handed to SmoothDamp for slow transitions.
    /// </summary>
    public float mTransitionSlowTime;
    /// <summary>
    /// Camera pose captured by SetState at the start of a transition.
    /// </summary>
    private Vector3 mTransitionStartPos;
    /// <summary>
    /// Target position copied from the chosen locator. If the locator is not found, the previous
    /// target stays in place.
    /// </summary>
    private Vector3 mTransitionEndPos;
    /// <summary>
    /// Start rotation, interpolated with Slerp toward the end rotation.
    /// </summary>
    private Quaternion mTransitionStartRot;
    /// <summary>
    /// Target rotation copied from the chosen locator, with the same not-found rule as the end
    /// position.
    /// </summary>
    private Quaternion mTransitionEndRot;
    

    #endregion

    // Fading variables
    #region Fade variables
    private Color mFadeColor;
    /// <summary>
    /// Seconds a full fade takes. Update changes the fade alpha by Time.deltaTime divided by this
    /// value each frame.
    /// </summary>
    private float mFadeTime;
    /// <summary>
    /// Set by FadeIn and cleared by Update once the fade alpha reaches 0.
    /// </summary>
    private bool mFadeIn;
    /// <summary>
    /// Set by FadeOut. It takes priority over fading in, and once the fade alpha reaches 1 the
    /// level in mNextLevel is loaded.
    /// </summary>
    private bool mFadeOut;
    #endregion

    /// <summary>
    /// Builder component used to render the building-space background and enter builder mode. It is
    /// also handed to the save/load dialog.
    /// </summary>
    public ShipBuilder ShipBuilder;
    /// <summary>
    /// State most recently passed to SetState. ShipLoaded and LoadShipCancelled read it to tell the
    /// adventure ship-selection path from the ship-browser path.
    /// </summary>
    public MenuState CurrentState;
    /// <summary>
    /// Created in Awake and updated from Update, except while the ship builder is active.
    /// </summary>
    private SaveLoadDialog saveLoadDialog;
    /// <summary>
    /// Indexed by level index (not profile level id). A value of zero or below makes PrepareLevel
    /// report that the level has no parts.
    /// </summary>
    public int[] PickupCount; // size needs to match GUISAdventure.LevelInfo size

    #region GUI setup
    // Sounds
    public Sound AcceptSound, BackSound, SelectSound, Music;
    /// <summary>
    /// Duration handed to the music fade coroutine before a level loads.
    /// </summary>
    public float MusicFadeTime;

    /// <summary>
    /// Pushed onto every level button each frame by RepositionGUI, so rebuilt buttons pick it up
    /// too.
    /// </summary>
    public float DoubleClickTime;

    // GUI setup
    public GUISAdventure AdventureScreen;
    /// <summary>
    /// Each screen setup in this group must be assigned. OnEnable turns the component off if any of
    /// them is null.
    /// </summary>
    public GUISCredits CreditsScreen;
    public GUISScreen MainScreen;
    public GUISSettings SettingsScreen;
    public GUISShipOMatic ShipOMaticScreen;
    public GUISWelcome WelcomeScreen;
    public GUISQuit QuitScreen;
    #endregion

    #region Widgets
    // Static widgets
    EvtLabel welcomeLogo; EvtButton welcomeButton;
    EvtButton mainExit, mainSettings;
    EvtButton creditsBack;
    EvtButton settingsBack;
    EvtWindow settingsWindow;
    EvtButton settingsProfile;
    EvtButton settingsCancel, settingsSave;
    /// <summary>
    /// The graphics slider value is read as a QualityLevel ordinal by ApplySettings, SaveSettings
    /// and the result label.
    /// </summary>
    EvtLabel settingsGraphicsLabel; EvtLabel settingsGraphicsResult; EvtDiscreteSlider settingsGraphicsSlider;
    /// <summary>
    /// The screen slider value is an index into resolutions.
    /// </summary>
    EvtLabel settingsScreenLabel; EvtLabel settingsScreenResult; EvtDiscreteSlider settingsScreenSlider;
    EvtLabel settingsSoundLabel; EvtSlider settingsSoundSlider;
    EvtLabel settingsMusicLabel; EvtSlider settingsMusicSlider;
    EvtLabel settingsFullscreenLabel; EvtToggle settingsFullscreenCheckbox;
    EvtLabel settingsWindowLabel, settingsProfileLabel;
    EvtLabel shipBackground = null; EvtButton shipBack; EvtButton shipBrowse; EvtButton shipBuild; EvtLabel shipWindowLabel;
    EvtButton adventureBack; // Default back button for going back to main screen
    EvtWindow adventureWindow;
    EvtLabel adventureTitle; EvtScrollview adventureScrollView; EvtGroup adventureLevelGroup;
    EvtWidgetGrid adventureScrollGrid;
    EvtLabel adventureLevelName, adventureLevelDesc,adventureLevelPreview, adventureLevelParts,adventureLevelTime;
    EvtToggle adventureLevelUseTimer;
    EvtButton adventureLevelPlay, adventureLevelSelectShip;
    EvtLabel adventureLeftBackground, adventureRightBackground;
    EvtWindow quitWindow;
    EvtLabel quitMessage;
    EvtButton quitOk, quitCancel;

    // Resolution settings per-GUI
    private Resolution[] resolutions;
    #endregion

    /// <summary>
    /// Static, so it survives reloading this scene within one run. Saved settings are therefore
    /// applied to the display only the first time the GUI is enabled.
    /// </summary>
    private static bool firstRun = true;


    #endregion

    /// <summary>
    /// Each state maps to one camera locator in SetState, and most of them map to one screen of
    /// widgets.
    /// </summary>
    public enum MenuState
    {
        /// <summary>
        /// MainTransition uses the main locator but shows no widgets, and ShipBrowser shows none
        /// either; dialogs cover the screen in those states.
        /// </summary>
        Splash, MainTransition, Main, Credits, Adventure, ShipBuilder, ShipBrowser, Settings, Quit
    }

    #region Main setup functions

    #region Unity stuff

    /// <summary>
    /// Called when scripts are first initialized in the new unity editor.
    /// </summary>
    /// <returns>void</returns>
    public void Start()
    {
        // Setup default resolutions
        resolutions = Screen.resolutions;

        // Runs before EnableGUI, because the level list and level panel built there query
        // Profiles. The resolutions array must also be filled before this point, since the
        // resolution slider and LoadSettings index it.
        Profiles.Initialize();

        FadeIn();
        EnableGUI();

        Cursor.Visible = true;
        // Slow transition from wherever the camera sits in the scene to the splash locator. It
        // also shows the welcome widgets.
        SetState(MenuState.Splash, true);
        MusicHandler.StartMusic();

    }

    /// <summary>
    /// Initializes settings, profile system and builds the GUI
    /// </summary>
    /// <returns>void</returns>
    private void EnableGUI()
    {
        // Must run first, because every later step reads or writes the widgets created here.
        CreateGUI();
        // Fills in any missing PlayerPrefs keys so LoadSettings always finds a value. This matters
        // most for the quality string, which Enum.Parse needs to be a QualityLevel name.
        SetDefaultSettings();
        LoadSettings();

        // Load settings for first enable only
        if (firstRun) { ApplySettings(); firstRun = false; }

        // Widgets join the manager only after their values are loaded, so the first frame already
        // shows the saved settings.
        AddWidgets();
        BindEvents();
        UpdateGraphicsAndScreenText();
        // Fills the level panel with the highest unlocked level before the player first sees it.
        PrepareLatestLevel();

        FadeIn();
    }
    /// <summary>
    /// Reads the widgets rather than PlayerPrefs, so it applies whatever the sliders and checkbox
    /// currently show, saved or not.
    /// </summary>
    private void ApplySettings()
    {
        UnityEngine.QualitySettings.currentLevel = (QualityLevel)settingsGraphicsSlider.value;
        // Throws if the slider value is outside the resolutions array.
        Resolution r = resolutions[settingsScreenSlider.value];
        Screen.SetResolution(r.width, r.height, settingsFullscreenCheckbox.toggleValue, r.refreshRate);

        Sound.SoundVolume = settingsSoundSlider.value;
        Sound.MusicVolume = settingsMusicSlider.value;
    }
    /// <summary>
    /// Copies stored settings into the settings widgets without touching the display. Cancel uses
    /// it to throw away unsaved edits.
    /// </summary>
    private void LoadSettings()
    {
        Resolution r = new Resolution();
        r.width = PlayerPrefs.GetInt("ScreenWidth");
        r.height = PlayerPrefs.GetInt("ScreenHeight");
        r.refreshRate = PlayerPrefs.GetInt("Refresh");
        int screenResIndex = 0;
        // Keeps the last entry matching width and height, and stops early on an exact refresh
        // match. For example, with 800x600@60, 1024x768@60 and 1024x768@75 and a stored
        // 1024x768@75, index 1 is kept, then index 2 matches fully and ends the loop. A stored
        // 1024x768@85 also ends at 2, and no width/height match leaves 0.
        for(int i = 0; i < resolutions.Length; ++i)
        {
            if(resolutions[i].width == r.width && resolutions[i].height == r.height)
            {
                screenResIndex = i;
                if(resolutions[i].refreshRate == r.refreshRate)
                {
                    break;
                }
            }
        }
        settingsScreenSlider.value = screenResIndex;
        settingsSoundSlider.value = PlayerPrefs.GetFloat("SoundLevel");
        settingsMusicSlider.value = PlayerPrefs.GetFloat("MusicLevel");
        // Any nonzero stored value counts as fullscreen.
        settingsFullscreenCheckbox.toggleValue = !(PlayerPrefs.GetInt("Fullscreen") == 0);
        // Enum.Parse throws if the stored string is not a QualityLevel name.
        settingsGraphicsSlider.value = (int)Enum.Parse(typeof(QualityLevel), PlayerPrefs.GetString("Quality"));

        UpdateGraphicsAndScreenText();
    }
    /// <summary>
    /// Stores the chosen entry's own width, height and refresh rate, so LoadSettings can find that
    /// exact entry again on the next run.
    /// </summary>
    private void SaveSettings()
    {
        Resolution r = resolutions[settingsScreenSlider.value];
        QualityLevel q = (QualityLevel)settingsGraphicsSlider.value;
        PlayerPrefs.SetInt("ScreenWidth", r.width);
        PlayerPrefs.SetInt("ScreenHeight", r.height);
        PlayerPrefs.SetInt("Refresh", r.refreshRate);
        PlayerPrefs.SetString("Quality", q.ToString());
        PlayerPrefs.SetInt("Fullscreen", settingsFullscreenCheckbox.toggleValue ? 1 : 0);
        PlayerPrefs.SetFloat("SoundLevel", settingsSoundSlider.value);
        PlayerPrefs.SetFloat("MusicLevel", settingsMusicSlider.value);
    }
    /// <summary>
    /// Combines UpdateScreenResult and UpdateGraphicsResult. A screen label reads like "1024x768 @
    /// 60Hz".
    /// </summary>
    private void UpdateGraphicsAndScreenText()
    {
        Resolution r = resolutions[settingsScreenSlider.value];
        settingsScreenResult.content.text = r.width + "x" + r.height + " @ " + r.refreshRate + "Hz";
        settingsGraphicsResult.content.text = ((QualityLevel)settingsGraphicsSlider.value).ToString();

    }
    // This could be a property for the settings slider...
    private static void SetDefaultSettings()
    {
        // Only missing keys are written, so values the player saved are never overwritten. A first
        // run thus starts at 1024x768, 60 Hz, windowed, quality "Good", both volumes 1.
        if (!PlayerPrefs.HasKey("ScreenWidth")) PlayerPrefs.SetInt("ScreenWidth", 1024);
        if (!PlayerPrefs.HasKey("ScreenHeight")) PlayerPrefs.SetInt("ScreenHeight", 768);
        if (!PlayerPrefs.HasKey("Refresh")) PlayerPrefs.SetInt("Refresh", 60);
        if (!PlayerPrefs.HasKey("Quality")) PlayerPrefs.SetString("Quality", "Good");
        if (!PlayerPrefs.HasKey("Fullscreen")) PlayerPrefs.SetInt("Fullscreen", 0);
        if (!PlayerPrefs.HasKey("SoundLevel")) PlayerPrefs.SetFloat("SoundLevel", 1.0f);
        if (!PlayerPrefs.HasKey("MusicLevel")) PlayerPrefs.SetFloat("MusicLevel", 1.0f);
    }
    private void PrepareLatestLevel()
    {

        // The loop counts Profiles.TotalLevelCount levels, and profile level ids are offset by 2
        // from the level index, so index 0 is profile level 2. Every unlocked level is prepared in
        // turn, so the panel ends up showing the highest unlocked one. The count, which
        // BuildScrollViewItems uses too, must match the LevelInfo size and the PickupCount size.
        for (int i = 0; i < Profiles.TotalLevelCount; ++i )
        {
            // With no profile selected, no level is prepared and the panel keeps the text from its
            // setup content.
            if (Profiles.SelectedProfile != null) 
            {
                if (Profiles.IsLevelUnlocked(i + 2))
                {
                    PrepareLevel(i);
                }
            }

        }
    }
    #endregion

    /// <summary>
    /// Reached from the welcome button. A profile must exist before the main menu can be used.
    /// </summary>
    private void EnterMainMenu()
    {
        // If no profile is selected, show create profile
        if (Profiles.SelectedProfile == null)
        {
            HideAll();
            // ProfileCreated runs when the dialog reports back and moves on to Main.
            GUIDialogs.CreateDialog.ShowCreate(ProfileCreated, false);
            // Moves the camera to the main locator while the dialog is up. This state shows no
            // menu widgets.
            SetState(NewMainMenu.MenuState.MainTransition);
        }

        // If profile is already created, skip to main menu
        else
        {
            SetState(NewMainMenu.MenuState.Main);
        }

    }
    #region Profile management callbacks
    /// <summary>
    /// The result flag is not read: the dialog is hidden and the main menu shown either way.
    /// </summary>
    private void ProfileCreated(bool result)
    {
        GUIDialogs.CreateDialog.Hide();
        SetState(NewMainMenu.MenuState.Main);
    }
    #endregion


    /// <summary>
    /// Passing null starts an empty build, while a loaded blueprint opens that design.
    /// </summary>
    void EnterShipBuilder(ShipBlueprint blueprint)
    {
        // Makes Update return early, so no camera transition, fade or dialog update fights the
        // builder while it is active.
        inShipBuilder = true;

        // The background is rendered from the menu camera's current view before builder mode takes
        // over.
        RenderTexture buildSpaceBackgroundTexture = ShipBuilder.RenderBackgroundImage(Camera.mainCamera);
        ShipBuilder.EnterBuilderMode(BuildingDone, blueprint, null, true, buildSpaceBackgroundTexture);

    }
    /// <summary>
    /// Callback from builder mode. It restores the menu around the ship-building screen.
    /// </summary>
    private void BuildingDone(ShipBlueprint shipBlueprint)
    {
        inShipBuilder = false;

        // Done building!
        Profiles.ModuleTracker.UnlimitedModules = false;

        // Switch back to locator, part of workaround
        GameObject locator = GameObject.Find("LocatorShipBuilder");
        // Snapping the camera to the locator first means the following SetState starts and ends at
        // the same pose, so only the widget fade-in is visible.
        Camera.mainCamera.transform.position = locator.transform.position;
        Camera.mainCamera.transform.rotation = locator.transform.rotation;
        SetState(MenuState.ShipBuilder);
        Cursor.Visible = true;
    }



    /// <summary>
    /// Tints all widgets drawn this frame with the transition colour before the manager draws them.
    /// </summary>
    public void OnGUI()
    {
        GUI.color = mTransitionColor;
        
        EvtWidgetManager.UpdateGUI();
    }

    /// <summary>
    /// Per-frame driver for widgets, layout, the load dialog, camera transitions and the fade.
    /// </summary>
    public void Update()
    {
        // To make sure that all widgets get time updates
        EvtWidgetManager.Update();
        // Recomputes every widget rectangle from the current aspect ratio, so the layout follows
        // resolution changes.
        RepositionGUI();
        // needs to be before transition update to make sure correct locator position is used
        if(inShipBuilder)
        {
            return;
        }
        // Skipped while the ship builder is active, along with everything below.
        saveLoadDialog.Update();

        #region Camera transition update
        if (mInTransition)
        {
            if (mTransitionTimer < 1.0f)
            {
                if (mTransitionSlow)
                {
                    // The target is 1.01 rather than 1 because SmoothDamp only approaches its
                    // target, so the timer would never cross 1 and end the transition.
                    mTransitionTimer = Mathf.SmoothDamp(mTransitionTimer, 1.01f, ref mTransitionSlowSpeed, mTransitionSlowTime);
                    // Alpha climbs seven times faster than the timer, so widgets are fully opaque
                    // once the timer passes about 1/7, long before the camera settles.
                    mTransitionColor.a = mTransitionTimer * 7f;
                }
                else
                {
                    // Linear progress. With mTransitionTime at 2 and 60 frames a second, each
                    // frame adds about 0.0083, so the move takes about 120 frames.
                    mTransitionTimer += Time.deltaTime / mTransitionTime;
                    mTransitionColor.a = mTransitionTimer;
                }


                // The same timer drives position and rotation, so both arrive together.
                Camera.mainCamera.transform.position = Vector3.Lerp(mTransitionStartPos,
                    mTransitionEndPos, mTransitionTimer);
                Camera.mainCamera.transform.rotation = Quaternion.Slerp(mTransitionStartRot,
                    mTransitionEndRot, mTransitionTimer);
            }
            else
            {
                // End of transition. The velocity reset keeps a stale SmoothDamp speed out of the
                // next slow transition.
                mTransitionTimer = 0.0f;
                mInTransition = false;
                mTransitionSlowSpeed = 0.0f;

            }
        }
        #endregion

        #region Fading in/out update
        if (mFadeOut)
        {
            // Fading out counts up to 1; reaching it loads the level chosen through GotoLevel.
            mFadeColor.a += Time.deltaTime / mFadeTime;
            if (mFadeColor.a >= 1.0f)
            {
                // Copies the adventure panel's timer checkbox to the game timer before the scene
                // changes.
                GameTimer.Visible = adventureLevelUseTimer.toggleValue;
                Application.LoadLevel(mNextLevel);
            }
        }
        else if (mFadeIn)
        {
            // Fading in counts down to 0 and then stops.
            mFadeColor.a -= Time.deltaTime / mFadeTime;
            if (mFadeColor.a <= 0.0f)
            {
                mFadeIn = false;
            }
        }
        #endregion

    }

    #region Fading in and out
    /// <summary>
    /// Starts a fade from full alpha down to 0 and cancels any fade-out in progress.
    /// </summary>
    public void FadeIn()
    {
        mFadeOut = false;
        mFadeIn = true;
        mFadeColor.a = 1.0f;
    }
    /// <summary>
    /// Starts a fade from 0 up to 1; Update loads mNextLevel when it completes.
    /// </summary>
    public void FadeOut()
    {
        mFadeOut = true;
        mFadeIn = false;
        mFadeColor.a = 0.0f;
    }
    /// <summary>
    /// The level is loaded by Update only after the fade-out finishes, not here.
    /// </summary>
    public void GotoLevel(int LevelIndex)
    {
        mNextLevel = LevelIndex;
        FadeOut();
    }
    #endregion

    #region Changing state
    /// <summary>
    /// Starts a camera transition from the current pose to the state's locator, then hides all
    /// screens and shows the one for the new state. Named scene objects are looked up with
    /// GameObject.Find on every call.
    /// </summary>
    public void SetState(MenuState menuState)
    {
        mInTransition = true;

        // Starting from the live camera pose lets a new transition begin smoothly even if the
        // previous one has not finished.
        mTransitionStartPos = Camera.mainCamera.transform.position;
        mTransitionStartRot = Camera.mainCamera.transform.rotation;
        mTransitionTimer = 0.0f;

        GameObject locator = null;
        switch (menuState)
        {
            case MenuState.Splash: locator = GameObject.Find("LocatorSplash"); break;
            case MenuState.MainTransition: locator = GameObject.Find("LocatorMain"); break;
            case MenuState.Main: locator = GameObject.Find("LocatorMain"); break;
            case MenuState.Adventure: locator = GameObject.Find("LocatorAdventure"); 
                // Syncs the timer checkbox with the profile each time the adventure screen opens.
                adventureLevelUseTimer.toggleValue = Profiles.UseTimer();
                break;
            case MenuState.ShipBuilder: locator = GameObject.Find("LocatorShipBuilder"); break;
            case MenuState.Credits: locator = GameObject.Find("LocatorCredits"); break;
            case MenuState.ShipBrowser: locator = GameObject.Find("LocatorBrowseShips"); break;
            case MenuState.Settings: locator = GameObject.Find("LocatorSettings"); break;
            case MenuState.Quit: locator = GameObject.Find("LocatorQuit"); break;
        }

        // If the named locator is missing, the camera heads back to the previous target.
        if (locator != null)
        {
            mTransitionEndPos = locator.transform.position;
            mTransitionEndRot = locator.transform.rotation;
        }


        // Widgets start invisible and fade in as Update advances the transition.
        mTransitionColor.a = 0.0f;
        mTransitionSlow = false;
        // Set before the screen switch, so the load-dialog callbacks can read which path opened
        // them.
        CurrentState = menuState;
        switch (menuState)
        {
            case MenuState.Splash: HideAll(); ShowWelcome(true); break;
            case MenuState.Main: HideAll(); ShowMain(true); break;
            case MenuState.Credits: HideAll(); ShowCredits(true); break;
            case MenuState.Adventure: HideAll(); ShowAdventure(true); break;
            case MenuState.ShipBuilder: HideAll(); ShowShipOMatic(true); break;
            // No widgets are shown; the load dialog opened by the browse button covers this state.
            case MenuState.ShipBrowser: break;
            case MenuState.Settings: HideAll(); ShowSettings(true); break;
            case MenuState.Quit: HideAll(); ShowQuit(true); break;
            // MainTransition has no case here and lands in this branch.
            default: Debug.LogWarning("Unhandled state change"); break;
        }
    }
    /// <summary>
    /// Runs the normal SetState and then sets slow mode, which SetState itself clears. The bool
    /// argument is not read, so every call to this overload takes the slow curve.
    /// </summary>
    public void SetState(MenuState state, bool slow)
    {
        SetState(state);
        mTransitionSlow = true;
    }
    #endregion
    #endregion

    #region Save/Load functions
    /// <summary>
    /// Runs before Start, so the dialog exists by the first Update.
    /// </summary>
    private void Awake()
    {
        EvtWidgetManager.Initialize();
        // Clears any widgets already registered with the manager before this menu adds its own in
        // Start.
        EvtWidgetManager.RemoveAllWidgets();
        saveLoadDialog = new SaveLoadDialog();
        saveLoadDialog.OnCanceled += new Action(LoadShipCancelled);
        saveLoadDialog.OnShipLoaded += new ShipLoaded(ShipLoaded);
    }
    #endregion
    #region Button events (state changing)
    /// <summary>
    /// Called by the load dialog with the chosen blueprint. In the adventure state it becomes the
    /// ship for the next level; otherwise it opens in the builder.
    /// </summary>
    private void ShipLoaded(ShipBlueprint blueprint)
    {
        if (CurrentState == MenuState.Adventure)
        {
            inShipBuilder = false;
            // Picked up by the level that loads next.
            AutomaticShipLoader.ShipToUseInNextLevel = blueprint;
            GameObject locator = GameObject.Find("LocatorAdventure");
            Camera.mainCamera.transform.position = locator.transform.position;
            Camera.mainCamera.transform.rotation = locator.transform.rotation;
            Cursor.Visible = true;
            SetState(MenuState.Adventure);
        }
        else 
        {
            // Ship-browser path: the chosen blueprint is opened for editing.
            EnterShipBuilder(blueprint);
        }
        
    }
    /// <summary>
    /// Returns to whichever screen opened the dialog, using CurrentState to tell them apart.
    /// </summary>
    private void LoadShipCancelled()
    {
        if (CurrentState == MenuState.Adventure)
        {
            inShipBuilder = false;
            SetState(MenuState.Adventure);
        }
        else
        {
            // Undoes the unlimited-modules mode that the browse button turned on.
            Profiles.ModuleTracker.UnlimitedModules = false;
            SetState(MenuState.ShipBuilder);
        }
    }
    private void On_AdventureBack_Pressed(IEvtWidget sender)
    {
        
        SetState(NewMainMenu.MenuState.Main);
    }
    private void On_ShipBuild_Pressed(IEvtWidget sender)
    {
        HideAll();
        EnterShipBuilder(null);
    }
    private void On_ShipBrowse_Pressed(IEvtWidget sender)
    {
        HideAll();
        SetState(NewMainMenu.MenuState.ShipBrowser);
        // Unlimited modules are enabled only while browsing and are turned off again by
        // BuildingDone or LoadShipCancelled.
        Profiles.ModuleTracker.UnlimitedModules = true;
        saveLoadDialog.ShowLoadDialog(ShipBuilder);

    }
    private void On_ShipBack_Pressed(IEvtWidget sender)
    {
        saveLoadDialog.Hide();
        SetState(NewMainMenu.MenuState.Main);

    }
    

    /// <summary>
    /// Stays on the settings screen: it persists, applies to the display and refreshes the labels.
    /// </summary>
    private void On_SettingsSave_Pressed(IEvtWidget sender)
    {
        
        SaveSettings();
        ApplySettings();
        UpdateGraphicsAndScreenText();

    }
    /// <summary>
    /// Reloading from PlayerPrefs throws away unsaved slider edits before leaving.
    /// </summary>
    private void On_SettingsCancel_Pressed(IEvtWidget sender)
    {
        LoadSettings();
        SetState(NewMainMenu.MenuState.Main);
    }
    /// <summary>
    /// Hides the settings window while the profile manager is open. ManageDialog_Closed brings it
    /// back.
    /// </summary>
    private void On_SettingsProfile_Pressed(IEvtWidget sender)
    {
        ShowSettings(false);
        // Show profiles dialog
        GUIDialogs.ManageDialog.Show();
        GUIDialogs.ManageDialog.Closed += new System.Action(ManageDialog_Closed);
    }
    private void ManageDialog_Closed()
    {
        // Removing a new delegate with the same target and method unsubscribes this handler, so
        // repeated visits don't stack up calls.
        GUIDialogs.ManageDialog.Closed -= new System.Action(ManageDialog_Closed);
        ShowSettings(true);
        // The active profile may have changed, so the level list is rebuilt with that profile's
        // unlocks.
        BuildScrollViewItems();
    }
    private void On_QuitCancel_Pressed(IEvtWidget sender)
    {
        SetState(NewMainMenu.MenuState.Main);
    }
    private void On_QuitOK_Pressed(IEvtWidget sender)
    {
        Application.Quit();
    }
    private void On_SettingsBack_Pressed(IEvtWidget sender)
    {
        SetState(NewMainMenu.MenuState.Main);
    }
    private void On_CreditsBack_Pressed(IEvtWidget sender)
    {
        SetState(NewMainMenu.MenuState.Main);
    }
    private void On_MainSettings_Pressed(IEvtWidget sender)
    {
        SetState(NewMainMenu.MenuState.Settings);
    }
    private void On_MainExit_Pressed(IEvtWidget sender)
    {
        SetState(NewMainMenu.MenuState.Quit);
    }
    private void On_WelcomeButton_Pressed(IEvtWidget sender)
    {
        EnterMainMenu();
    }
    #endregion

    #region Events
    private void On_SettingsFullscreenCheckbox_ValueChanged(IEvtWidget sender, bool value)
    {

    }

    private void On_SettingsMusicSlider_ValueChanged(IEvtWidget sender, float property)
    {

    }

    private void On_SettingsSoundSlider_ValueChanged(IEvtWidget sender, float property)
    {

    }

    /// <summary>
    /// Only the label changes while dragging; the resolution is applied when Save is pressed.
    /// </summary>
    private void On_SettingsScreenSlider_ValueChanged(IEvtWidget sender, int property)
    {
        UpdateScreenResult();
    }

    private void On_SettingsGraphicsSlider_ValueChanged(IEvtWidget sender, int property)
    {
        UpdateGraphicsResult();
    }
    /// <summary>
    /// Label text for the slider's resolution, for example "1280x720 @ 60Hz".
    /// </summary>
    private void UpdateScreenResult()
    {
        Resolution r = resolutions[settingsScreenSlider.value];
        settingsScreenResult.content.text = r.width + "x" + r.height + " @ " + r.refreshRate + "Hz";
    }
    private void UpdateGraphicsResult()
    {
        settingsGraphicsResult.content.text = ((QualityLevel)settingsGraphicsSlider.value).ToString();
    }
    #endregion


    #region GUI enable and disable related

    /// <summary>
    /// Turns the component off when any screen setup is unassigned, so Unity does not run Start,
    /// Update or OnGUI for it while disabled.
    /// </summary>
    void OnEnable()
    {
        if (AdventureScreen == null) { enabled = false; }
        if (CreditsScreen == null) { enabled = false; }
        if (MainScreen == null) { enabled = false; }
        if (QuitScreen == null) { enabled = false; }
        if (SettingsScreen == null) { enabled = false; }
        if (ShipOMaticScreen == null) { enabled = false; }
        if (WelcomeScreen == null) { enabled = false; }
        if (!enabled) return;
    }
    /// <summary>
    /// Detaches this menu's widgets and handlers from the shared widget manager.
    /// </summary>
    void OnDisable()
    {
        DisableGUI();
    }
    private void DisableGUI()
    {
        UnbindEvents();
        RemoveWidgets();
    }
    #endregion


    #region Widget creation, transform, layout etc

    #region Widget creation
    /// <summary>
    /// Various creators for things such as scrollview, buttons, windows, etc
    /// </summary>
    /// <returns></returns>
    private void CreateGUI()
    {
        // Each widget is created from its setup object through the factory methods at the end of
        // the class, with positions resolved for the current aspect ratio.
        welcomeLogo = Label(WelcomeScreen.Logo);
        welcomeButton = Button(WelcomeScreen.Button);

        mainExit = Button(MainScreen.ExitButton);
        mainSettings = Button(MainScreen.SettingsButton);


        creditsBack = Button(CreditsScreen.BackButton);

        settingsBack = Button(SettingsScreen.BackButton);
        settingsWindow = Window(SettingsScreen.Window);
        settingsProfile = Button(SettingsScreen.ProfileButton);
        settingsCancel = Button(SettingsScreen.CancelButton);
        settingsSave = Button(SettingsScreen.SaveButton);

        settingsGraphicsLabel = Label(SettingsScreen.GraphicsLabel);
        settingsGraphicsResult = Label(SettingsScreen.GraphicsResult);
        settingsGraphicsSlider = DiscreteSlider(SettingsScreen.GraphicsSlider);

        settingsScreenLabel = Label(SettingsScreen.ScreenLabel);
        settingsScreenResult = Label(SettingsScreen.ScreenResult);
        // Built as a resolution slider, so its range is set from the resolutions array.
        settingsScreenSlider = ResolutionSlider(SettingsScreen.ScreenSlider);

        settingsSoundLabel = Label(SettingsScreen.SoundLabel);
        settingsSoundSlider = Slider(SettingsScreen.SoundSlider);
        settingsMusicLabel = Label(SettingsScreen.MusicLabel);
        settingsMusicSlider = Slider(SettingsScreen.MusicSlider);

        settingsFullscreenLabel = Label(SettingsScreen.FullscreenLabel);
        settingsFullscreenCheckbox = Toggle(SettingsScreen.FullscreenCheckbox);

        settingsWindowLabel = Label(SettingsScreen.SettingsLabel);
        settingsProfileLabel = Label(SettingsScreen.ProfilesLabel);

        shipBackground = Label(ShipOMaticScreen.Background);
        shipBack = Button(ShipOMaticScreen.BackButton);
        shipBrowse = Button(ShipOMaticScreen.BrowseButton);
        shipBuild = Button(ShipOMaticScreen.BuildButton);
        shipWindowLabel = Label(ShipOMaticScreen.WindowLabel);

        adventureBack = Button(AdventureScreen.BackButton);
        adventureScrollView = ScrollView(AdventureScreen.ScrollView);
        adventureTitle = Label(AdventureScreen.Title);
        adventureWindow = Window(AdventureScreen.Window);

        // Level
        adventureLevelGroup = Group(AdventureScreen.RightPanel.Rect);
        adventureLevelName = Label(AdventureScreen.RightPanel.NameLabel);
        adventureLevelDesc = Label(AdventureScreen.RightPanel.DescriptionLabel);
        adventureLevelPreview = Label(AdventureScreen.RightPanel.PreviewImage);
        adventureLevelParts = Label(AdventureScreen.RightPanel.PartsLabel);
        adventureLevelTime = Label(AdventureScreen.RightPanel.TimeLabel);
        adventureLevelUseTimer = Toggle(AdventureScreen.RightPanel.TimerCheckbox);
        adventureLevelPlay = Button(AdventureScreen.RightPanel.PlayButton);
        adventureLevelSelectShip = Button(AdventureScreen.RightPanel.SelectShipButton);

        // Scrollview child
        adventureScrollGrid = new EvtWidgetGrid();
        // Grid items take their width and height from the item setup's rectangle, and its x offset
        // serves as the spacing between items.
        adventureScrollView.position = Position(AdventureScreen.ScrollView.Position);
        adventureScrollGrid.ItemWidth = Position(AdventureScreen.ScrollViewItem.Position).width;
        adventureScrollGrid.ItemHeight = Position(AdventureScreen.ScrollViewItem.Position).height;
        adventureScrollGrid.ItemSpacing = Position(AdventureScreen.ScrollViewItem.Position).x;
        adventureScrollGrid.position = Position(AdventureScreen.ScrollView.ContentPosition);
        // The grid is the scroll view's only child; the level buttons live in the grid.
        adventureScrollView.AddWidget(adventureScrollGrid);

        adventureLeftBackground = Label(AdventureScreen.BackgroundLeft);
        adventureRightBackground = Label(AdventureScreen.BackgroundRight);

        quitWindow = Window(QuitScreen.Window);
        quitMessage = Label(QuitScreen.Text);
        quitOk = Button(QuitScreen.OKButton);
        quitCancel = Button(QuitScreen.CancelButton);

        // Only after everything is setup - do we build the items
        BuildScrollViewItems();

    }

    /// <summary>
    /// Rebuilds one button per level in the adventure list. It does nothing when no profile is
    /// selected, so the list keeps its previous items.
    /// </summary>
    private void BuildScrollViewItems()
    {
        if (Profiles.SelectedProfile == null) return;

        // Clearing first lets this run many times, including on every HideAll, without duplicating
        // buttons.
        adventureScrollGrid.Items.Clear();
        for (int i = 0; i < Profiles.TotalLevelCount; ++i)
        {
            EvtButtonOverlay newButton = LevelItem(AdventureScreen.ScrollViewItem);
            newButton.content.text = AdventureScreen.LevelInfo[i].Name;
            newButton.content.image = AdventureScreen.LevelInfo[i].Preview;
            // Profile level ids are the index plus 2, so button 0 checks level 2. Locked levels
            // show but can't be pressed.
            newButton.buttonEnabled = Profiles.IsLevelUnlocked(i + 2);
            newButton.Pressed += new ButtonEvent(LevelButtonPressed);
            newButton.DoubleClicked += new ButtonEvent(LevelButtonDoubleClicked);
            // The level index stored here is read back by the press and double-click handlers.
            newButton.Tag = i;
            adventureScrollGrid.Items.Add(newButton);
        }
    }

    /// <summary>
    /// Fills the panel like a single press, then starts loading that level at once.
    /// </summary>
    private void LevelButtonDoubleClicked(IEvtWidget sender)
    {
        LevelButtonPressed(sender);
        EvtButton button = sender as EvtButton;
        int i = (int)button.Tag;
        StartCoroutine(LoadLevel(i));
        return;
    }

    /// <summary>
    /// Shows the pressed level's details in the right-hand panel.
    /// </summary>
    private void LevelButtonPressed(IEvtWidget sender)
    {
        EvtButton button = sender as EvtButton;
        int i = (int)button.Tag;

        PrepareLevel(i);
    }
    /// <summary>
    /// Fills the right-hand panel for level index i and points the Play button at it.
    /// </summary>
    private void PrepareLevel(int i)
    {
        adventureLevelName.content.text = AdventureScreen.LevelInfo[i].Name;
        adventureLevelDesc.content.text = AdventureScreen.LevelInfo[i].Description;
        adventureLevelPreview.content.image = AdventureScreen.LevelInfo[i].Preview;

        // A missing profile counts as not completed, so the time query is skipped.
        bool notCompleted = (Profiles.SelectedProfile == null || !Profiles.IsLevelCompleted(i + 2));

        // Copies the content before editing it, so the setup's shared GUIContent is not changed.
        adventureLevelTime.content = Content(adventureLevelTime.content);
        // For a best time of 125.4 seconds, TotalMinutes is 2.09 and floors to 2 and Seconds is 5,
        // giving "Best: 2m 5s".
        adventureLevelTime.content.text = notCompleted ? "Not yet completed!" : "Best: " + System.Math.Floor(Profiles.GetBestTime(i + 2).TotalMinutes) + "m " + Profiles.GetBestTime(i + 2).Seconds + "s";

        adventureLevelParts.content = Content(adventureLevelParts.content);

        int partsFound = 0;
        // Any exception while reading collected parts, including one with no profile selected,
        // leaves the count at 0.
        try
        {
            var parts = Profiles.GetCollectedParts(i + 2);
            partsFound = parts.CollectedParts;
        }
        catch (Exception)
        {
        }


        // With 3 of 5 parts found this reads "Parts: 3/5". A count of zero or below means the
        // level has no parts.
        string partsInfo = PickupCount[i] <= 0 ? "No parts on level" : string.Format("Parts: {0}/{1}", partsFound, PickupCount[i]);
        adventureLevelParts.content.text = partsInfo;

        // PlayPressed reads this tag to know which level to load.
        adventureLevelPlay.Tag = i;
        
    }


    /// <summary>
    /// Each list item gets the select sound bound here, ahead of the handlers BuildScrollViewItems
    /// adds.
    /// </summary>
    private EvtButtonOverlay LevelItem(GUILevelItemSetup setup)
    {
        EvtButtonOverlay button = new EvtButtonOverlay();
        button.content = Content(setup.Content);
        button.position = Position(setup.Position);
        button.enabledStyle = setup.Style;
        button.disabledStyle = setup.DisabledStyle;
        button.OverlayStyle = setup.OverlayStyle;
        button.Pressed += new ButtonEvent(PlaySelectSound);
        return button;
    }

    /// <summary>
    /// An empty container placed from an aspect-ratio rectangle.
    /// </summary>
    private EvtGroup Group(AspectRatioPosition aspectRatioPosition)
    {
        EvtGroup group = new EvtGroup();
        group.position = Position(aspectRatioPosition);
        return group;
    }
    #endregion

    #region Repositioning

    /// <summary>
    /// Reapplies every setup position through Position for the current aspect ratio. The grid sizes
    /// are recomputed too, matching what CreateGUI did.
    /// </summary>
    private void RepositionGUI()
    {
        welcomeLogo.position = Position(WelcomeScreen.Logo.Position);
        welcomeButton.position = Position(WelcomeScreen.Button.Position);

        mainExit.position = Position(MainScreen.ExitButton.Position);
        mainSettings.position = Position(MainScreen.SettingsButton.Position);

        creditsBack.position = Position(CreditsScreen.BackButton.Position);

        settingsBack.position = Position(SettingsScreen.BackButton.Position);
        settingsWindow.position = Position(SettingsScreen.Window.Position);
        settingsProfile.position = Position(SettingsScreen.ProfileButton.Position);
        settingsCancel.position = Position(SettingsScreen.CancelButton.Position);
        settingsSave.position = Position(SettingsScreen.SaveButton.Position);

        settingsGraphicsLabel.position = Position(SettingsScreen.GraphicsLabel.Position);
        settingsGraphicsResult.position = Position(SettingsScreen.GraphicsResult.Position);
        settingsGraphicsSlider.position = Position(SettingsScreen.GraphicsSlider.Position);

        settingsScreenLabel.position = Position(SettingsScreen.ScreenLabel.Position);
        settingsScreenResult.position = Position(SettingsScreen.ScreenResult.Position);
        settingsScreenSlider.position = Position(SettingsScreen.ScreenSlider.Position);

        settingsSoundLabel.position = Position(SettingsScreen.SoundLabel.Position);
        settingsSoundSlider.position = Position(SettingsScreen.SoundSlider.Position);
        settingsMusicLabel.position = Position(SettingsScreen.MusicLabel.Position);
        settingsMusicSlider.position = Position(SettingsScreen.MusicSlider.Position);

        settingsFullscreenLabel.position = Position(SettingsScreen.FullscreenLabel.Position);
        settingsFullscreenCheckbox.position = Position(SettingsScreen.FullscreenCheckbox.Position);

        settingsWindowLabel.position = Position(SettingsScreen.SettingsLabel.Position);
        settingsProfileLabel.position = Position(SettingsScreen.ProfilesLabel.Position);

        shipBackground.position = Position(ShipOMaticScreen.Background.Position);
        shipBack.position = Position(ShipOMaticScreen.BackButton.Position);
        shipBrowse.position = Position(ShipOMaticScreen.BrowseButton.Position);
        shipBuild.position = Position(ShipOMaticScreen.BuildButton.Position);
        shipWindowLabel.position = Position(ShipOMaticScreen.WindowLabel.Position);


        adventureBack.position = Position(AdventureScreen.BackButton.Position);
        
        adventureLevelGroup.position = Position(AdventureScreen.RightPanel.Rect);
        adventureTitle.position = Position(AdventureScreen.Title.Position);
        adventureWindow.position = Position(AdventureScreen.Window.Position);

        adventureLevelName.position = Position(AdventureScreen.RightPanel.NameLabel.Position);
        adventureLevelDesc.position = Position(AdventureScreen.RightPanel.DescriptionLabel.Position);
        adventureLevelPreview.position = Position(AdventureScreen.RightPanel.PreviewImage.Position);
        adventureLevelParts.position = Position(AdventureScreen.RightPanel.PartsLabel.Position);
        adventureLevelTime.position = Position(AdventureScreen.RightPanel.TimeLabel.Position);
        adventureLevelUseTimer.position = Position(AdventureScreen.RightPanel.TimerCheckbox.Position);
        adventureLevelPlay.position = Position(AdventureScreen.RightPanel.PlayButton.Position);
        adventureLevelSelectShip.position = Position(AdventureScreen.RightPanel.SelectShipButton.Position);


        adventureScrollView.position = Position(AdventureScreen.ScrollView.Position);
        adventureScrollGrid.ItemWidth = Position(AdventureScreen.ScrollViewItem.Position).width;
        adventureScrollGrid.ItemHeight = Position(AdventureScreen.ScrollViewItem.Position).height;
        adventureScrollGrid.ItemSpacing = Position(AdventureScreen.ScrollViewItem.Position).x;
        adventureScrollGrid.position = Position(AdventureScreen.ScrollView.ContentPosition);
        
        adventureLeftBackground.position = Position(AdventureScreen.BackgroundLeft.Position);
        adventureRightBackground.position = Position(AdventureScreen.BackgroundRight.Position);
        // Keeps each level button's double-click window equal to the inspector value.
        foreach (EvtButton button in adventureScrollGrid.Items)
        {
            button.doubleClickTime = DoubleClickTime;
        }

        quitCancel.position = Position(QuitScreen.CancelButton.Position);
        quitOk.position = Position(QuitScreen.OKButton.Position);
        quitMessage.position = Position(QuitScreen.Text.Position);
        quitWindow.position = Position(QuitScreen.Window.Position);
        
    }

    /// <summary>
    /// Turns the setup into a range of indices over resolutions, with step 1, starting at the
    /// current screen resolution. LoadSettings then replaces that value with the saved resolution.
    /// </summary>
    private EvtDiscreteSlider ResolutionSlider(GUIDiscreteSliderSetup setup)
    {
        setup.Start = 0;
        setup.End = resolutions.Length;
        setup.Size = 1;
        // GetResolutionId picks the start value.
        setup.Value = GetResolutionId();
        return DiscreteSlider(setup);
    }

    /// <summary>
    /// Returns the index of the entry equal to Screen.currentResolution, or 0 when none is equal.
    /// </summary>
    private int GetResolutionId()
    {
        for (int i = 0; i < resolutions.Length; ++i)
            if (resolutions[i].Equals(Screen.currentResolution)) return i;
        return 0;
    }

    /// <summary>
    /// Add all the widgets to the widget manager
    /// </summary>
    private void AddWidgets()
    {
        EvtWidgetManager.AddWidget(welcomeLogo);
        EvtWidgetManager.AddWidget(welcomeButton);

        EvtWidgetManager.AddWidget(mainExit);
        EvtWidgetManager.AddWidget(mainSettings);

        EvtWidgetManager.AddWidget(creditsBack);

        EvtWidgetManager.AddWidget(settingsBack);
        // Settings controls are children of the settings window, so showing or hiding the window
        // covers all of them.
        EvtWidgetManager.AddWidget(settingsWindow);
        settingsWindow.AddWidget(settingsProfile);
        settingsWindow.AddWidget(settingsCancel);
        settingsWindow.AddWidget(settingsSave);
        settingsWindow.AddWidget(settingsGraphicsLabel);
        settingsWindow.AddWidget(settingsGraphicsResult);
        settingsWindow.AddWidget(settingsGraphicsSlider);
        settingsWindow.AddWidget(settingsScreenLabel);
        settingsWindow.AddWidget(settingsScreenResult);
        settingsWindow.AddWidget(settingsScreenSlider);
        settingsWindow.AddWidget(settingsSoundLabel);
        settingsWindow.AddWidget(settingsSoundSlider);
        settingsWindow.AddWidget(settingsMusicLabel);
        settingsWindow.AddWidget(settingsMusicSlider);
        settingsWindow.AddWidget(settingsFullscreenLabel);
        settingsWindow.AddWidget(settingsFullscreenCheckbox);
        settingsWindow.AddWidget(settingsWindowLabel);
        settingsWindow.AddWidget(settingsProfileLabel);

        EvtWidgetManager.AddWidget(shipBackground);
        EvtWidgetManager.AddWidget(shipBack);
        EvtWidgetManager.AddWidget(shipBrowse);
        EvtWidgetManager.AddWidget(shipBuild);
        EvtWidgetManager.AddWidget(shipWindowLabel);

        // The adventure screen nests two levels deep: backgrounds, title, list and panel sit in
        // the window, and the panel's controls sit in the level group.
        EvtWidgetManager.AddWidget(adventureWindow);
        adventureWindow.AddWidget(adventureLeftBackground);
        adventureWindow.AddWidget(adventureRightBackground);

        adventureWindow.AddWidget(adventureTitle);
        adventureWindow.AddWidget(adventureScrollView);

        adventureWindow.AddWidget(adventureLevelGroup);
        adventureWindow.AddWidget(adventureBack);

        adventureLevelGroup.Add(adventureLevelName);
        adventureLevelGroup.Add(adventureLevelDesc);
        adventureLevelGroup.Add(adventureLevelPreview);
        adventureLevelGroup.Add(adventureLevelParts);
        adventureLevelGroup.Add(adventureLevelTime);
        adventureLevelGroup.Add(adventureLevelUseTimer);
        adventureLevelGroup.Add(adventureLevelPlay);
        adventureLevelGroup.Add(adventureLevelSelectShip);

        // Children are attached before the window joins the manager.
        quitWindow.AddWidget(quitMessage);
        quitWindow.AddWidget(quitOk);
        quitWindow.AddWidget(quitCancel);
        EvtWidgetManager.AddWidget(quitWindow);
    }
    /// <summary>
    /// Detaches children from their containers and top-level widgets from the manager.
    /// </summary>
    private void RemoveWidgets()
    {
        EvtWidgetManager.RemoveWidget(welcomeLogo);
        EvtWidgetManager.RemoveWidget(welcomeButton);


        EvtWidgetManager.RemoveWidget(mainExit);
        EvtWidgetManager.RemoveWidget(mainSettings);
        EvtWidgetManager.RemoveWidget(creditsBack);

        EvtWidgetManager.RemoveWidget(settingsBack);
        settingsWindow.RemoveWidget(settingsProfile);
        settingsWindow.RemoveWidget(settingsCancel);
        settingsWindow.RemoveWidget(settingsSave);

        settingsWindow.RemoveWidget(settingsGraphicsLabel);
        settingsWindow.RemoveWidget(settingsGraphicsResult);
        settingsWindow.RemoveWidget(settingsGraphicsSlider);

        settingsWindow.RemoveWidget(settingsScreenLabel);
        settingsWindow.RemoveWidget(settingsScreenResult);
        settingsWindow.RemoveWidget(settingsScreenSlider);

        settingsWindow.RemoveWidget(settingsSoundLabel);
        settingsWindow.RemoveWidget(settingsSoundSlider);
        settingsWindow.RemoveWidget(settingsMusicLabel);
        settingsWindow.RemoveWidget(settingsMusicSlider);

        settingsWindow.RemoveWidget(settingsFullscreenLabel);
        settingsWindow.RemoveWidget(settingsFullscreenCheckbox);

        EvtWidgetManager.RemoveWidget(shipWindowLabel);
        EvtWidgetManager.RemoveWidget(settingsWindow);
        EvtWidgetManager.RemoveWidget(shipBackground);
        EvtWidgetManager.RemoveWidget(shipBack);
        EvtWidgetManager.RemoveWidget(shipBrowse);
        EvtWidgetManager.RemoveWidget(shipBuild);

        adventureWindow.RemoveWidget(adventureBack);
        adventureLevelGroup.Remove(adventureLevelName);
        adventureLevelGroup.Remove(adventureLevelDesc);
        adventureLevelGroup.Remove(adventureLevelPreview);
        adventureLevelGroup.Remove(adventureLevelParts);
        adventureLevelGroup.Remove(adventureLevelTime);
        adventureLevelGroup.Remove(adventureLevelUseTimer);
        adventureLevelGroup.Remove(adventureLevelPlay);
        adventureLevelGroup.Remove(adventureLevelSelectShip);
        adventureScrollView.RemoveWidget(adventureLevelGroup);
        adventureWindow.RemoveWidget(adventureTitle);
        adventureWindow.RemoveWidget(adventureScrollView);
        EvtWidgetManager.RemoveWidget(adventureWindow);
        EvtWidgetManager.RemoveWidget(quitWindow);
    }
    /// <summary>
    /// Most buttons get their action handler first and a sound second, so both run on a press.
    /// Level list buttons are bound separately in BuildScrollViewItems and LevelItem.
    /// </summary>
    private void BindEvents()
    {
        welcomeButton.Pressed += new ButtonEvent(On_WelcomeButton_Pressed);
        welcomeButton.Pressed += new ButtonEvent(PlayAcceptSound);

        mainExit.Pressed += new ButtonEvent(On_MainExit_Pressed);
        mainExit.Pressed += new ButtonEvent(PlayBackSound);

        mainSettings.Pressed += new ButtonEvent(On_MainSettings_Pressed);
        mainSettings.Pressed += new ButtonEvent(PlayAcceptSound);

        creditsBack.Pressed += new ButtonEvent(On_CreditsBack_Pressed);
        creditsBack.Pressed += new ButtonEvent(PlayBackSound);

        settingsBack.Pressed += new ButtonEvent(On_SettingsBack_Pressed);
        settingsBack.Pressed += new ButtonEvent(PlayBackSound);


        settingsProfile.Pressed += new ButtonEvent(On_SettingsProfile_Pressed);
        settingsProfile.Pressed += new ButtonEvent(PlayAcceptSound);

        settingsCancel.Pressed += new ButtonEvent(On_SettingsCancel_Pressed);
        settingsCancel.Pressed += new ButtonEvent(PlayBackSound);


        // The slider handlers only refresh the result labels; nothing is applied until Save.
        settingsGraphicsSlider.ValueChanged += new PropertyChangeEvent<int>(On_SettingsGraphicsSlider_ValueChanged);

        settingsScreenSlider.ValueChanged += new PropertyChangeEvent<int>(On_SettingsScreenSlider_ValueChanged);

        settingsSoundSlider.ValueChanged += new PropertyChangeEvent<float>(On_SettingsSoundSlider_ValueChanged);

        settingsMusicSlider.ValueChanged += new PropertyChangeEvent<float>(On_SettingsMusicSlider_ValueChanged);

        settingsFullscreenCheckbox.ValueChanged += new ToggleEvent(On_SettingsFullscreenCheckbox_ValueChanged);


        settingsSave.Pressed += new ButtonEvent(On_SettingsSave_Pressed);
        settingsSave.Pressed += new ButtonEvent(PlaySelectSound);

        shipBack.Pressed += new ButtonEvent(On_ShipBack_Pressed);
        shipBack.Pressed += new ButtonEvent(PlayBackSound);

        shipBrowse.Pressed += new ButtonEvent(On_ShipBrowse_Pressed);
        shipBrowse.Pressed += new ButtonEvent(PlayAcceptSound);

        shipBuild.Pressed += new ButtonEvent(On_ShipBuild_Pressed);
        shipBuild.Pressed += new ButtonEvent(PlayAcceptSound);

        adventureBack.Pressed += new ButtonEvent(On_AdventureBack_Pressed);
        adventureBack.Pressed += new ButtonEvent(PlayBackSound);

        // Play loads the level whose index PrepareLevel stored in the button tag.
        adventureLevelPlay.Pressed += new ButtonEvent(PlayPressed);
        adventureLevelPlay.Pressed += new ButtonEvent(PlayAcceptSound);

        adventureLevelSelectShip.Pressed += new ButtonEvent(SelectShipPressed);
        adventureLevelSelectShip.Pressed += new ButtonEvent(PlayAcceptSound);

        adventureLevelUseTimer.ValueChanged += new ToggleEvent(UseTimerChanged);

        quitOk.Pressed += new ButtonEvent(On_QuitOK_Pressed);
        quitOk.Pressed += new ButtonEvent(PlayAcceptSound);
        quitCancel.Pressed += new ButtonEvent(On_QuitCancel_Pressed);
        quitCancel.Pressed += new ButtonEvent(PlayBackSound);
    }

    /// <summary>
    /// Stores the checkbox state in the profile; SetState reads it back each time the adventure
    /// screen opens.
    /// </summary>
    private void UseTimerChanged(IEvtWidget sender, bool value)
    {
        EvtToggle toggle = sender as EvtToggle;
        Profiles.UseTimer(toggle.toggleValue);
    }

    /// <summary>
    /// Removes the action handlers bound in BindEvents. LoadLevel calls it to freeze the menu
    /// before a level loads.
    /// </summary>
    private void UnbindEvents()
    {
        welcomeButton.Pressed -= new ButtonEvent(On_WelcomeButton_Pressed);

        mainExit.Pressed -= new ButtonEvent(On_MainExit_Pressed);
        mainSettings.Pressed -= new ButtonEvent(On_MainSettings_Pressed);
        creditsBack.Pressed -= new ButtonEvent(On_CreditsBack_Pressed);
        settingsBack.Pressed -= new ButtonEvent(On_SettingsBack_Pressed);

        settingsProfile.Pressed -= new ButtonEvent(On_SettingsProfile_Pressed);

        settingsCancel.Pressed -= new ButtonEvent(On_SettingsCancel_Pressed);

        settingsGraphicsSlider.ValueChanged -= new PropertyChangeEvent<int>(On_SettingsGraphicsSlider_ValueChanged);
        settingsScreenSlider.ValueChanged -= new PropertyChangeEvent<int>(On_SettingsScreenSlider_ValueChanged);

        settingsSoundSlider.ValueChanged -= new PropertyChangeEvent<float>(On_SettingsSoundSlider_ValueChanged);

        settingsMusicSlider.ValueChanged -= new PropertyChangeEvent<float>(On_SettingsMusicSlider_ValueChanged);

        settingsFullscreenCheckbox.ValueChanged -= new ToggleEvent(On_SettingsFullscreenCheckbox_ValueChanged);

        settingsSave.Pressed -= new ButtonEvent(On_SettingsSave_Pressed);

        shipBack.Pressed -= new ButtonEvent(On_ShipBack_Pressed);
        shipBrowse.Pressed -= new ButtonEvent(On_ShipBrowse_Pressed);
        shipBuild.Pressed -= new ButtonEvent(On_ShipBuild_Pressed);

        adventureBack.Pressed -= new ButtonEvent(PlayBackSound);
        adventureBack.Pressed -= new ButtonEvent(On_AdventureBack_Pressed);

        adventureLevelPlay.Pressed -= new ButtonEvent(PlayPressed);
        adventureLevelPlay.Pressed -= new ButtonEvent(PlayAcceptSound);

        adventureLevelSelectShip.Pressed -= new ButtonEvent(SelectShipPressed);
        adventureLevelSelectShip.Pressed -= new ButtonEvent(PlayAcceptSound);

        adventureLevelUseTimer.ValueChanged -= new ToggleEvent(UseTimerChanged);

        quitOk.Pressed -= new ButtonEvent(On_QuitOK_Pressed);
        quitCancel.Pressed -= new ButtonEvent(On_QuitCancel_Pressed);
    }
    #endregion
    #endregion



    #region Sound callbacks
    /// <summary>
    /// Sound handlers ignore the sender and just play their clip.
    /// </summary>
    private void PlayAcceptSound(IEvtWidget sender)
    {
        AcceptSound.Play();
    }
    private void PlayBackSound(IEvtWidget sender)
    {
        BackSound.Play();
    }
    private void PlaySelectSound(IEvtWidget sender)
    {
        SelectSound.Play();
    }
    #endregion

    /// <summary>
    /// The tag is set by PrepareLevel, so Play starts whichever level the panel shows.
    /// </summary>
    private void PlayPressed(IEvtWidget sender)
    {
        EvtButton button = sender as EvtButton;
        int i = (int)button.Tag;

        StartCoroutine(LoadLevel(i));
    }

    /// <summary>
    /// CurrentState stays Adventure while the dialog is open, so ShipLoaded and LoadShipCancelled
    /// bring the player back to this screen.
    /// </summary>
    private void SelectShipPressed(IEvtWidget sender)
    {
        HideAll();
        // The ship already chosen for the next level is handed to the dialog.
        saveLoadDialog.ShowBrowseDialog(ShipBuilder, true, false, AutomaticShipLoader.ShipToUseInNextLevel);
    }


    #region Level loading coroutines
    /// <summary>
    /// Stops menu input, fades the music and then starts the chosen level. The level index is the
    /// same as the list index.
    /// </summary>
    private IEnumerator LoadLevel(int i)
    {
        // Disable stuff for a second to avoid clickthrough

        adventureLevelUseTimer.toggleEnabled = false;
        // Handlers are not rebound afterward, because the menu is left once loading starts.
        UnbindEvents();
        // Level list handlers are bound per button, so they are removed here one by one.
        foreach (EvtButton b in adventureScrollGrid.Items)
        {
            b.Pressed -= new ButtonEvent(LevelButtonPressed);
            b.Pressed -= new ButtonEvent(PlaySelectSound);
            b.DoubleClicked -= new ButtonEvent(LevelButtonDoubleClicked);
        }
                


        // Waits for the music fade to finish before the scene changes.
        yield return StartCoroutine(FadeMusic());

        // Copies the timer choice to the game timer before leaving the menu.
        GameTimer.Visible = adventureLevelUseTimer.toggleValue;
        // The first level starts with its movie, the others with their intro text
        if(i == 0)
        {
            Application.LoadLevel("Level1Movie");
        }
        else
        {
            // Uses the same index-plus-2 profile level id as the rest of this class.
            LevelIntroText.ShowIntro(i + 2);
        }
    }

    /// <summary>
    /// Returns the enumerator that lowers the music's member named "MaxVolume" from 1 to 0 over
    /// MusicFadeTime. The member is named by string, so renaming it on the sound class breaks this
    /// fade.
    /// </summary>
    public IEnumerator FadeMusic()
    {
        return CoHelper.LerpMember(1.0f, 0.0f, MusicFadeTime, Music, "MaxVolume");
    }
    #endregion

    #region Hide/show widgets

    #region Individual hide/show
    /// <summary>
    /// Showing and hiding a screen only flips the enabled flags of its top-level widgets.
    /// </summary>
    private void ShowWelcome(bool state)
    {
        welcomeButton.enabled = state;
        welcomeLogo.enabled = state;
    }
    private void ShowMain(bool state)
    {
        mainExit.enabled = state;
        mainSettings.enabled = state;
        // Rebuilds the level list whether the screen is shown or hidden, so every HideAll call
        // triggers a rebuild too.
        BuildScrollViewItems();
    }
    private void ShowCredits(bool state)
    {
        creditsBack.enabled = state;
    }
    private void ShowSettings(bool state)
    {
        settingsBack.enabled = state;
        settingsWindow.enabled = state;
    }
    private void ShowShipOMatic(bool state)
    {
        shipWindowLabel.enabled = state;
        shipBackground.enabled = state;
        shipBack.enabled = state;
        shipBrowse.enabled = state;
        shipBuild.enabled = state;
    }
    private void ShowAdventure(bool state)
    {
        adventureBack.enabled = state;
        adventureWindow.enabled = state;
    }

    private void ShowQuit(bool state)
    {
        quitWindow.enabled = state;
    }
    #endregion
    /// <summary>
    /// Turns off every screen's widgets; SetState calls it before showing one screen.
    /// </summary>
    internal void HideAll()
    {
        ShowAdventure(false);
        ShowCredits(false);
        ShowMain(false);
        ShowSettings(false);
        ShowShipOMatic(false);
        ShowWelcome(false);
        ShowQuit(false);
    }

    #endregion

    #region GUI Drawer Extension
    /// <summary>
    /// Copies the scroll view setup, resolving the content and view rectangles for the current
    /// aspect ratio.
    /// </summary>
    private EvtScrollview ScrollView(GUIScrollViewSetup setup)
    {
        EvtScrollview sv = new EvtScrollview();
        sv.alwaysShowHorizontal = setup.AlwaysHorizontal;
        sv.alwaysShowVertical = setup.AlwaysVertical;
        sv.autoResize = setup.AutoResize;
        sv.contentRect = Position(setup.ContentPosition);
        sv.position = Position(setup.Position);
        sv.verticalScrollbar = setup.VerticalScrollbarStyle;
        sv.horizontalScrollbar = setup.HorizontalScrollbarStyle;
        return sv;
    }
    private EvtGroup Chapters(object setup)
    {
        return new EvtGroup();
    }
    /// <summary>
    /// Copies styles, range, step, start value, id and orientation from the setup.
    /// </summary>
    private EvtDiscreteSlider DiscreteSlider(GUIDiscreteSliderSetup setup)
    {
        EvtDiscreteSlider es = new EvtDiscreteSlider();
        es.thumb = setup.ThumbStyle;
        es.slider = setup.SliderStyle;
        es.size = setup.Size;
        es.start = setup.Start;
        es.end = setup.End;
        es.value = setup.Value;
        es.id = setup.Id;
        es.isHorizontal = setup.Horizontal;

        es.position = Position(setup.Position);
        return es;
    }
    /// <summary>
    /// The title content is copied through Content, so the setup's own content is not changed.
    /// </summary>
    private EvtWindow Window(GUIWindowSetup setup)
    {
        EvtWindow win = new EvtWindow();
        win.position = Position(setup.Position);
        win.WindowStyle = setup.Style;
        win.TitleContent = Content(setup.Content);
        win.Movable = setup.Movable;
        return win;
    }
    private EvtToggle Toggle(GUIBaseSetup setup)
    {
        EvtToggle et = new EvtToggle();
        et.style = setup.Style;
        et.content = Content(setup.Content);
        et.position = Position(setup.Position);
        return et;
    }
    /// <summary>
    /// Same field mapping as DiscreteSlider, for the continuous slider type.
    /// </summary>
    private EvtSlider Slider(GUISliderSetup setup)
    {
        EvtSlider es = new EvtSlider();
        es.thumb = setup.ThumbStyle;
        es.slider = setup.SliderStyle;
        es.size = setup.Size;
        es.start = setup.Start;
        es.end = setup.End;
        es.value = setup.Value;
        es.id = setup.Id;
        es.isHorizontal = setup.Horizontal;

        es.position = Position(setup.Position);
        return es;
    }
    /// <summary>
    /// Copies content, placement and style from a basic setup.
    /// </summary>
    private EvtLabel Label(GUIBaseSetup setup)
    {
        EvtLabel lbl = new EvtLabel();
        lbl.content = Content(setup.Content);
        lbl.position = Position(setup.Position);
        lbl.style = setup.Style;
        return lbl;
    }
    /// <summary>
    /// Returns a copy of the content whose tooltip, if any, starts with TimedTooltip.TooltipPrefix.
    /// For a tooltip "Back" the copy holds the prefix followed by "Back"; an already prefixed
    /// tooltip is left as it is.
    /// </summary>
    private GUIContent Content(GUIContent src)
    {
        GUIContent content = new GUIContent(src);
        // A null or empty tooltip is left unchanged, and checking the first character keeps the
        // prefix from being added twice.
        if (!string.IsNullOrEmpty(content.tooltip) && content.tooltip[0] != TimedTooltip.TooltipPrefix)
            content.tooltip = "" + TimedTooltip.TooltipPrefix + content.tooltip;
        return content;
    }
    /// <summary>
    /// Resolves a setup position against the widget manager's current aspect ratio. RepositionGUI
    /// relies on this every frame.
    /// </summary>
    private static Rect Position(AspectRatioPosition pos)
    {
        return pos.GetPosition(EvtWidgetManager.AspectRatio);
    }

    /// <summary>
    /// Only the enabled style is set; the disabled style keeps whatever EvtButton has by default.
    /// </summary>
    private EvtButton Button(GUIBaseSetup setup)
    {
        EvtButton button = new EvtButton();
        button.content = Content(setup.Content);
        button.position = Position(setup.Position);
        button.enabledStyle = setup.Style;
        return button;
    }
    #endregion
}
