/*
 * Snapshots four global RenderSettings values (ambient light, fog switch, fog colour and fog
 * density) into an asset object, and writes them back. CreateFromRenderSettings reads the scene's
 * current values, and CopyToRenderSettings overwrites the globals with the stored ones.
 */
using UnityEngine;

/// <summary>
/// A copy of the scene's render settings, to apply or restore.
/// </summary>
public class RenderSettingsConfig : ScriptableObject
{
    public Color AmbientLight;
    public bool Fog;
    public Color FogColor;
    public float FogDensity;

    public static RenderSettingsConfig CreateFromRenderSettings()
    {
        // A ScriptableObject has to come from CreateInstance rather than new.
        RenderSettingsConfig config = CreateInstance<RenderSettingsConfig>();
        config.AmbientLight = RenderSettings.ambientLight;
        config.Fog = RenderSettings.fog;
        config.FogColor = RenderSettings.fogColor;
        config.FogDensity = RenderSettings.fogDensity;
        return config;
    }

    public void CopyToRenderSettings()
    {
        RenderSettings.ambientLight = AmbientLight;
        RenderSettings.fog = Fog;
        RenderSettings.fogColor = FogColor;
        RenderSettings.fogDensity = FogDensity;
    }
}
