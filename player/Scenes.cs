/*
 * Registers each scene's builder with EngineHost under a fixed index and name. It also holds the
 * helpers that every scene builder uses to create objects, load Resources assets and attach
 * sounds. Splash is index 0, the main menu 1, and level N is N + 1. The intro, movie and results
 * scenes keep fixed indices 16, 17 and 18.
 */
using System;
using UnityEngine;

/// <summary>
/// The scene table. Unity's scene files are not part of this code, so each scene's objects are
/// built here with their inspector values.
/// </summary>
public static partial class Scenes
{
    public const int LevelIntroIndex = 16;
    public const int MovieIndex = 17;
    public const int ResultsIndex = 18;

    public static void Register()
    {
        EngineHost.RegisterScene(0, "Splash", BuildSplash);
        EngineHost.RegisterScene(1, "MainMenu", BuildMainMenu);
        // Level 1 lands on index 2, so levels stay clear of index 16 only while TotalLevelCount is
        // at most 14. Level 15 would land on LevelIntroIndex.
        for (int level = 1; level <= Profiles.TotalLevelCount; level++)
        {
            EngineHost.RegisterScene(level + 1, "Level_" + level + "_Art", BuildLevel);
        }
        EngineHost.RegisterScene(LevelIntroIndex, "LevelIntroText", BuildLevelIntro);
        // The movie scene holds only a camera.
        EngineHost.RegisterScene(MovieIndex, "Level1Movie", () => Create("MainCamera", Vector3.zero).AddComponent<Camera>());
        EngineHost.RegisterScene(ResultsIndex, "ResultsScreen", BuildResults);
    }

    #region Helpers

    private static GameObject Create(string name, Vector3 position)
    {
        GameObject go = new GameObject(name);
        go.transform.position = position;
        return go;
    }

    private static GameObject Create(string name, Vector3 position, Transform parent)
    {
        // The position is set before parenting; Unity's parent setter keeps world position, so the
        // object stays at the given world point.
        GameObject go = Create(name, position);
        go.transform.parent = parent;
        return go;
    }

    private static T Load<T>(string path) where T : UnityEngine.Object
    {
        // Resources.Load yields null for a missing path; the throw turns that into an error naming
        // the path.
        T asset = (T)Resources.Load(path, typeof(T));
        if (asset == null) throw new ArgumentException("No resource " + path);
        return asset;
    }

    /// <summary>
    /// An object with an AudioSource and a Sound playing the clips under Resources/Sounds.
    /// </summary>
    private static Sound CreateSound(string name, Transform parent, params string[] clips)
    {
        Sound sound = Create(name, Vector3.zero, parent).AddComponent<Sound>();
        // Clips load in argument order from Sounds/<name>; a missing one throws before the Sound
        // gets any list.
        sound.ClipList = Array.ConvertAll(clips, clip => Load<AudioClip>("Sounds/" + clip));
        return sound;
    }

    #endregion

    private static void BuildSplash()
    {
        Create("MainCamera", Vector3.zero).AddComponent<Camera>();
        SplashMenu splash = Create("SplashMenu", Vector3.zero).AddComponent<SplashMenu>();
        // Times are in seconds.
        splash.AutoTransitionTime = 4f;
        splash.SkipDelay = 1f;
        splash.FadeInTime = 1f;
        splash.FadeOutTime = 0.5f;
        splash.Logo = Load<Texture2D>("Textures/Logo");
    }
}
