using UnityEngine;

/// <summary>
/// Renders ships and modules into textures.
/// </summary>
public static class ShipPreview
{
    public static void RenderShipPreview(RenderTexture texture, Camera camera, ShipBlueprint blueprint, Vector3 position) { throw new System.NotImplementedException(); }
    public static void RenderModulePreview(RenderTexture texture, Camera camera, ShipModuleSB module, Vector3 position) { throw new System.NotImplementedException(); }
}
