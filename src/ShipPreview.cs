using UnityEngine;

/// <summary>
/// Renders ships and modules into textures with a camera that looks at them from the front.
/// </summary>
public static class ShipPreview
{
    /// <summary>
    /// Builds the ship at position, renders it into the texture and removes it again.
    /// </summary>
    public static void RenderShipPreview(RenderTexture texture, Camera camera, ShipBlueprint blueprint, Vector3 position)
    {
        float heightOffset;
        GameObject ship = ShipAssembler.CreateShipForStartEffect(blueprint, position, out heightOffset);
        Render(texture, camera, ship);
        Object.DestroyImmediate(ship);
    }

    /// <summary>
    /// Moves the module to position, renders it into the texture and puts it back.
    /// </summary>
    public static void RenderModulePreview(RenderTexture texture, Camera camera, ShipModuleSB module, Vector3 position)
    {
        Vector3 oldPosition = module.transform.position;
        module.transform.position = position;
        Render(texture, camera, module.gameObject);
        module.transform.position = oldPosition;
    }

    /// <summary>
    /// Fits the orthographic camera around the object's renderers and renders into the texture.
    /// </summary>
    private static void Render(RenderTexture texture, Camera camera, GameObject target)
    {
        Bounds bounds = new Bounds(target.transform.position, Vector3.zero);
        foreach (Renderer r in target.GetComponentsInChildren(typeof(Renderer)))
        {
            bounds.Encapsulate(r.bounds);
        }
        float aspect = (float)texture.width / texture.height;
        camera.orthographic = true;
        camera.orthographicSize = Mathf.Max(bounds.extents.y, bounds.extents.x / aspect) * 1.1f;
        camera.transform.rotation = Quaternion.identity;
        camera.transform.position = bounds.center - new Vector3(0f, 0f, bounds.extents.z + 10f);
        RenderTexture oldTarget = camera.targetTexture;
        camera.targetTexture = texture;
        camera.Render();
        camera.targetTexture = oldTarget;
    }
}
