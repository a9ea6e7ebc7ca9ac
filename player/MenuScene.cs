using UnityEngine;

public static partial class Scenes
{
    private static void BuildMainMenu()
    {
        Create("MainCamera", Vector3.zero).AddComponent<Camera>();
    }
}
