using UnityEngine;

public static partial class Scenes
{
    /// <summary>
    /// A level: the following camera, the ship light, the ship loader at the start, a breakable
    /// crate that keeps its memento, and a repair pod with its ship builder 12 units above the
    /// start, where the default ship flies into it with `hold space 100`.
    /// </summary>
    private static void BuildLevel()
    {
        Camera camera = Create("MainCamera", new Vector3(0f, 0f, -30f)).AddComponent<Camera>();
        camera.orthographicSize = 22f;
        SmoothCameraFollow follow = camera.gameObject.AddComponent<SmoothCameraFollow>();
        Create("ShipLight", new Vector3(0f, 0f, -5f)).AddComponent<Light>().gameObject.AddComponent<ShipLight>();
        Create("ShipLoader", Vector3.zero).AddComponent<AutomaticShipLoader>().MainCamera = follow;

        GameObject crate = Create("Crate", new Vector3(8f, 1f, 0f));
        crate.AddComponent<Renderer>().size = new Vector3(2f, 2f, 2f);
        crate.AddComponent<Breakable>();
        crate.AddComponent<AutomaticMemento>();

        RepairPod pod = Create("RepairPod", new Vector3(0f, 12f, 0f)).AddComponent<RepairPod>();
        pod.gameObject.AddComponent<Renderer>().size = new Vector3(4f, 4f, 1f);
        pod.ShipBuilder = CreateShipBuilder(pod.transform.position);
    }
}
