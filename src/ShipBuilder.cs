/*
 * Runs ship-building mode, which has two entry paths. From a repair pod, the live ship object is
 * destroyed, its following camera is reused, and the pod rebuilds the ship on exit. From a menu,
 * the main camera is used and a callback receives the finished blueprint. Both paths lay out the
 * available modules beside the grid, give the blueprint to the controller, build the GUI, start an
 * optional tutorial, and swap in builder render settings and lights. ExitBuilderMode reverses this
 * setup and hands the result on, while Update drives the background, tutorial and GUI only during
 * build mode.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ShipBuilder : MonoBehaviour
{
    public Color BackgroundColor;
    public RenderSettingsConfig RenderSettings = null;

    public ShipBuilderGUISettings GuiSetup;
    public ShipBuilderController Controller; 
    public ShipBuilderGrid Grid;
	public GameObject GeneratedObjectsFolder;

    public GUISkin shipBuilderSkin;

    public Transform BackgroundObject;

    public Sound EnterSound;
    public Sound ConfirmSound;
    public Sound SelectSound;
    public Sound CancelSound;

    public bool DrawGizmos = true;

    RepairPod activeRepairPod;
    SmoothCameraFollow followingCamera;
    bool inBuildMode;
    ShipBuilderGui gui;
    /// <summary>
    /// Set to non-null only by the menu entry path, which is what StartedFromMenu reports.
    /// </summary>
    Action<ShipBlueprint> buildingDoneCallback;
    ITutorialScript activeTutorial;

    RenderSettingsConfig oldRenderSettings;
    /// <summary>
    /// Every light whose enabled flag SetLights flipped, so that RestoreLights can flip exactly
    /// those back.
    /// </summary>
    List<Light> toggledLights = new List<Light>();
    RenderTexture background;

    Camera activeCamera;

    public bool InBuildMode
    {
        get
        {
            return inBuildMode;
        }
    }

    public bool StartedFromMenu
    {
        get
        {
            return buildingDoneCallback != null;
        }
    }

	public ShipBuilderModuleTracker ModuleTracker
	{
		get
		{
			return Profiles.ModuleTracker;
		}
	}

    void Start()
    {
        PositionModulesWithGrid();
    }

    /// <summary>
    /// Places each available module in a row to the left of the grid's lower-left corner, 10 units
    /// apart and starting 50 units out. For example, module 0 lands at corner.x - 50 and module 2
    /// at corner.x - 70, with the corner's y and z.
    /// </summary>
    List<ShipBuilderModuleTracker.Module> PositionModulesWithGrid()
    {
        var moduleList = UpdateFromProfile();
        for (int i = 0; i < moduleList.Count; ++i)
        {
            Transform moduleTransform = moduleList[i].ShipModule.transform;
            var lowerLeftGridEdge = Controller.Grid.LowerLeftCorner();
            Vector3 offset = new Vector3(i * (-10) - 50, 0, 0);
            moduleTransform.position = lowerLeftGridEdge + offset;
        }

        return moduleList;
    }

    public void EnterBuilderMode(RepairPod repairPod, ShipIdentifier ship, ITutorialScript tutorial, RenderTexture background)
    {
        if (background == null)
        {
            throw new ArgumentNullException("background");
        }

        // A callback left from an earlier menu session must not run for this pod session.
        buildingDoneCallback = null;
        activeTutorial = tutorial;

        this.background = background;
        activeRepairPod = repairPod;
        followingCamera = ship.FollowingCamera;

        // SetupCamera must run before SetupBackgroundObject, because sizing the background reads
        // activeCamera.
        SetupCamera();
        SetupBackgroundObject();

        ship.FollowingCamera.target = null;
        Destroy(ship.gameObject);

        var moduleList = PositionModulesWithGrid();
        Controller.EnterShipBuilder(ship.Blueprint);

        Cursor.Visible = true;
        Cursor.CursorType = Cursor.Type.Normal;
        inBuildMode = true;
        gui = new ShipBuilderGui(this);
        gui.Controller = Controller;
        gui.Grid = Grid;
        gui.CreateGui(shipBuilderSkin, moduleList);

        // InitializeTutorial has to follow GUI creation, since it hands gui to the tutorial and
        // sets its exit hotkey flag.
        InitializeTutorial();
        SetRenderSettings();
        SetLights();

        EnterSound.Play();
    }

    void SetupBackgroundObject()
    {
        BackgroundObject.renderer.material.SetTexture("_MainTex", background);
        UpdateBackgroundObject();
    }

    /// <summary>
    /// The blur component lives only for this one render; the returned texture belongs to the
    /// caller and is later released and destroyed on exit.
    /// </summary>
    public RenderTexture RenderBackgroundImage(Camera activeCamera)
    {
        var blurComponent = activeCamera.gameObject.AddComponent<BlurEffect>();

        var scene = new RenderTexture(Screen.width, Screen.height, 24);
        scene.format = RenderTextureFormat.ARGB32;
        scene.filterMode = FilterMode.Bilinear;
        scene.useMipMap = false;
        scene.isPowerOfTwo = false;
        scene.Create();
        // The camera's previous target is put back, so after this one-off render it draws wherever
        // it did before.
        RenderTexture oldTargetTexture = activeCamera.targetTexture;
        activeCamera.targetTexture = scene;
        activeCamera.Render();
        activeCamera.targetTexture = oldTargetTexture;

        Destroy(blurComponent);
        return scene;
    }

    void CleanupBackgroundObject()
    {
        background.Release();
        Destroy(background);
    }

    void UpdateBackgroundObject()
    {
        // orthographicSize is half the visible height, so the quad fills the view. For example,
        // size 10 with ratio 1.5 gives a 30 by 20 scale. The quad follows the camera's x and y but
        // keeps its own z.
        float aspectRatio = EvtWidgetManager.Width / EvtWidgetManager.Height;
        float cameraWorldSpaceHeight = activeCamera.orthographicSize * 2.0f;
        float cameraWorldSpaceWidth = cameraWorldSpaceHeight * aspectRatio;
        BackgroundObject.localScale = new Vector3(cameraWorldSpaceWidth, cameraWorldSpaceHeight, 1f);
        BackgroundObject.position = new Vector3(activeCamera.transform.position.x, activeCamera.transform.position.y, BackgroundObject.position.z);
    }

    void SetRenderSettings()
    {
        if (RenderSettings != null)
        {
            // A snapshot left over from an earlier entry is destroyed before a new one replaces
            // it.
            if (oldRenderSettings != null)
            {
                Destroy(oldRenderSettings);
                oldRenderSettings = null;
            }
            // The current global settings are captured before the builder's config overwrites
            // them, so that exit can restore them.
            oldRenderSettings = RenderSettingsConfig.CreateFromRenderSettings();
            RenderSettings.CopyToRenderSettings();
        }
    }

    void SetLights()
    {
        // Enabled lights outside this object's hierarchy are switched off, and disabled lights in
        // it, including inactive ones, are switched on.
        var allLights = FindObjectsOfType(typeof(Light));
        var localLights = GetComponentsInChildren(typeof(Light), true);

        foreach (Light light in allLights)
        {
            bool isLocal = false;
            foreach (Light localLight in localLights)
            {
                if (light == localLight)
                {
                    isLocal = true;
                    break;
                }
            }

            if (!isLocal && light.enabled)
            {
                light.enabled = false;
                toggledLights.Add(light);
            }
        }

        foreach (Light localLight in localLights)
        {
            if (!localLight.enabled)
            {
                localLight.enabled = true;
                toggledLights.Add(localLight);
            }
        }
    }

    void RestoreLights()
    {
        foreach (Light light in toggledLights)
        {
            if (light != null)
            {
                // Each recorded light was toggled exactly once on entry, so negating its flag
                // restores it. Lights destroyed in the meantime compare equal to null and are
                // skipped.
                light.enabled = !light.enabled;
            }
        }
        toggledLights.Clear();
    }

    void RestoreRenderSettings()
    {
        if (RenderSettings != null)
        {
            // Settings are copied back only when a config was applied, matching SetRenderSettings,
            // but any snapshot is destroyed either way.
            oldRenderSettings.CopyToRenderSettings();
        }
        if (oldRenderSettings != null)
        {
            Destroy(oldRenderSettings);
            oldRenderSettings = null;
        }
    }

    public void EnterBuilderMode(Action<ShipBlueprint> buildingDoneCallback, ShipBlueprint blueprint, ITutorialScript tutorial, bool unlimitedModules, RenderTexture background)
    {
        if(background == null)
        {
            throw new ArgumentNullException("background");
        }

        // On the menu path the callback is kept, and there is no pod or follow camera, so exit
        // uses Camera.main.
        this.buildingDoneCallback = buildingDoneCallback;

        activeTutorial = tutorial;

        this.background = background;
        activeRepairPod = null;
        followingCamera = null;
        activeCamera = Camera.main;
        activeCamera.orthographic = true;
        // The camera is centred on the grid, wherever the menu left it; the menu puts it back.
        activeCamera.transform.position = new Vector3(Grid.transform.position.x, Grid.transform.position.y, activeCamera.transform.position.z);
        // Reset to false in ExitBuilderMode.
        ModuleTracker.UnlimitedModules = unlimitedModules;

        SetupBackgroundObject();

        var moduleList = PositionModulesWithGrid();

        // A null blueprint falls back to the default ship, loaded by name.
        if (blueprint == null)
        {
            blueprint = ShipBlueprint.LoadShip(ShipBlueprint.DefaultShipName);
        }

        // InitializeTutorial later also clears the name and saved flag on the controller's current
        // blueprint.
        if(activeTutorial != null)
        {
            blueprint.Name = "Tutorial";
        }

        Controller.EnterShipBuilder(blueprint);

        Cursor.Visible = true;
        Cursor.CursorType = Cursor.Type.Normal;
        inBuildMode = true;
        gui = new ShipBuilderGui(this);
        gui.Controller = Controller;
        gui.Grid = Grid;
        gui.CreateGui(shipBuilderSkin, moduleList);

        InitializeTutorial();
        SetRenderSettings();
        SetLights();

        EnterSound.Play();
    }


    /// <summary>
    /// The blueprint is read while the GUI still exists, because its name comes from gui.safeCopy.
    /// The callback runs last, after the camera, GUI, background, render settings and lights are
    /// restored.
    /// </summary>
    internal void ExitBuilderMode()
    {
        inBuildMode = false;
        ModuleTracker.UnlimitedModules = false;
        var blueprint = Controller.ExitShipBuilder();
        blueprint.Name = gui.safeCopy.Name;
        blueprint.Saved = Controller.GetCurrentBlueprint().Saved;

        if (activeRepairPod != null)
        {
            activeRepairPod.ConstructShip(blueprint, followingCamera);
        }

        RestoreCamera();
        Cursor.Visible = false;
        Cursor.CursorType = Cursor.Type.Normal;
        if (activeTutorial != null)
        {
            CleanupTutorial();
        }
        gui.DestroyGui();
        gui = null;
        // The background texture given at entry is released and destroyed here, so it must not be
        // reused after exit.
        CleanupBackgroundObject();
        RestoreRenderSettings();
        RestoreLights();

        if (buildingDoneCallback != null)
        {
            buildingDoneCallback(blueprint);
        }
    }

    /// <summary>
    /// Used only on the repair-pod path. It reuses the follow camera, sets its background colour,
    /// makes it orthographic and centres it on the grid at its current z.
    /// </summary>
    void SetupCamera()
    {
        followingCamera.target = null;
        activeCamera = followingCamera.gameObject.camera;
        activeCamera.backgroundColor = BackgroundColor;
        activeCamera.orthographic = true;
        activeCamera.transform.position = new Vector3(Grid.transform.position.x, Grid.transform.position.y, activeCamera.transform.position.z);
    }

    /// <summary>
    /// Only switches the camera back to perspective; its position is not restored. With no follow
    /// camera, this is a menu session, so Camera.main is the one changed.
    /// </summary>
    void RestoreCamera()
    {
        if (followingCamera == null)
        {
            Camera.main.orthographic = false;
            return;
        }
        Camera otherCamera = followingCamera.gameObject.camera;
        otherCamera.orthographic = false;
    }

	void Update()
	{
        // Outside build mode gui is null, so nothing may run here.
        if (!inBuildMode)
        {
            return;
        }

        UpdateBackgroundObject();
        if (activeTutorial != null)
        {
            activeTutorial.Update();
        }

        gui.Update();
    }

    void OnDrawGizmos()
    {
        if (!DrawGizmos || Controller == null || Controller.Grid == null)
        {
            return;
        }
        Gizmos.color = Color.blue;

        Vector3 gridCenter = Controller.Grid.transform.position;
        // The cube has a fixed 42 by 42 by 2 size at the grid's position, independent of the
        // grid's actual size.
        Vector3 gridSize = new Vector3(42f, 42f, 2f);
        Gizmos.DrawCube(gridCenter, gridSize);
    }

    List<ShipBuilderModuleTracker.Module> UpdateFromProfile()
    {
        return Profiles.GetAvailableModules();
    }

    /// <summary>
    /// With a tutorial, this wires the tutorial to the controller, grid and GUI and blocks the exit
    /// hotkey until the tutorial finishes. It then starts the tutorial and resets the current
    /// blueprint to unsaved and unnamed, with no last filename.
    /// </summary>
    void InitializeTutorial()
    {
        if(activeTutorial == null)
        {
            return;
        }

        activeTutorial.Controller = Controller;
        activeTutorial.Grid = Grid;
        activeTutorial.GUI = gui;
        gui.DisableExitHotKey = true;
        activeTutorial.OnTutorialDone += OnTutorialDone;
        activeTutorial.Initialize();

        gui.Controller.GetCurrentBlueprint().Saved = false;
        gui.Controller.GetCurrentBlueprint().Name = string.Empty;

        gui.lastFilename = null;
    }

    void OnTutorialDone()
    {
        CleanupTutorial();
    }

    /// <summary>
    /// Unsubscribes first, so the done event cannot trigger this cleanup again, then re-enables the
    /// exit hotkey.
    /// </summary>
    void CleanupTutorial()
    {
        activeTutorial.OnTutorialDone -= OnTutorialDone;
        activeTutorial.Cleanup();
        gui.DisableExitHotKey = false;
    }
}
