using UnityEngine;

public static partial class Scenes
{
    /// <summary>
    /// The results window, its preview positions away from the ship builder, which the main camera
    /// looks at for Edit.
    /// </summary>
    private static void BuildResults()
    {
        Camera camera = Create("MainCamera", new Vector3(0f, 0f, -30f)).AddComponent<Camera>();
        camera.orthographicSize = 12f;
        Create("Light", new Vector3(0f, 10f, -10f)).AddComponent<Light>();
        GameObject music = CreateSound("Music", null, "Music").gameObject;
        music.GetComponent<Sound>().IsMusic = true;
        music.AddComponent<MusicHandler>();

        ResultsScreen results = Create("ResultsScreen", Vector3.zero).AddComponent<ResultsScreen>();
        results.MainCamera = camera;
        results.ShipRenderPosition = Create("ShipRenderPosition", new Vector3(500f, 0f, 0f)).transform;
        results.ModuleRenderPosition = Create("ModuleRenderPosition", new Vector3(600f, 0f, 0f)).transform;
        results.ShipBuilder = CreateShipBuilder(Vector3.zero);
    }
}
