using UnityEngine;

public static partial class Scenes
{
    private static void BuildResults()
    {
        Create("MainCamera", Vector3.zero).AddComponent<Camera>();
    }
}
