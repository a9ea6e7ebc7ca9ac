/*
 * Builds the level intro scene: a main camera and the intro text object.
 */
using UnityEngine;

public static partial class Scenes
{
    private static void BuildLevelIntro()
    {
        Create("MainCamera", Vector3.zero).AddComponent<Camera>();
        Create("LevelIntroText", Vector3.zero).AddComponent<LevelIntroText>();
    }
}
