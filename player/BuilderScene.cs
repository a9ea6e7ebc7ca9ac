/*
 * Assembles a ship builder under one root object at a given position. The grid goes into the
 * controller, and both go into the ShipBuilder component on the root, which also gets the sounds
 * and the assets loaded from Resources. Every Load and CreateSound throws when its resource is
 * missing, so one absent asset stops the whole scene from being built.
 */
using UnityEngine;

public static partial class Scenes
{
    /// <summary>
    /// The ship builder of a scene, centred on position: its grid, controller, backdrop, the light
    /// it switches on, its sounds, GUI layout, skin and render settings.
    /// </summary>
    private static ShipBuilder CreateShipBuilder(Vector3 position)
    {
        // The root has no parent; every other part is parented to it, so moving or destroying the
        // root carries the grid, controller, backdrop, light and sounds along.
        GameObject root = Create("ShipBuilder", position);
        ShipBuilderGrid grid = Create("Grid", position, root.transform).AddComponent<ShipBuilderGrid>();
        ShipBuilderController controller = Create("Controller", position, root.transform).AddComponent<ShipBuilderController>();
        controller.Grid = grid;
        // The backdrop sits 20 units further along z, behind the grid as seen from a camera at
        // negative z.
        Renderer background = Create("Background", position + new Vector3(0f, 0f, 20f), root.transform).AddComponent<Renderer>();
        // The light sits 10 units toward the camera and starts disabled.
        Light light = Create("BuilderLight", position + new Vector3(0f, 0f, -10f), root.transform).AddComponent<Light>();
        light.enabled = false;

        ShipBuilder builder = root.AddComponent<ShipBuilder>();
        builder.Controller = controller;
        builder.Grid = grid;
        builder.BackgroundObject = background.transform;
        builder.BackgroundColor = new Color(0.1f, 0.1f, 0.2f);
        // Each sound loads the single clip Sounds/<name> named by its last argument.
        builder.EnterSound = CreateSound("EnterSound", root.transform, "Enter");
        builder.ConfirmSound = CreateSound("ConfirmSound", root.transform, "Confirm");
        builder.SelectSound = CreateSound("SelectSound", root.transform, "Select");
        builder.CancelSound = CreateSound("CancelSound", root.transform, "Cancel");
        builder.GuiSetup = Load<ShipBuilderGUISettings>("Data/ShipBuilderGUISettings");
        builder.shipBuilderSkin = Load<GUISkin>("Skins/BuilderSkin");
        builder.RenderSettings = Load<RenderSettingsConfig>("Data/BuilderRenderSettings");
        return builder;
    }
}
