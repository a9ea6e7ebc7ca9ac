using UnityEngine;

public static partial class Scenes
{
    private static void BuildLevel(int number)
    {
        Create("MainCamera", new Vector3(0f, 0f, -30f)).AddComponent<Camera>();
    }
}
