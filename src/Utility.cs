using System;
using UnityEngine;

/// <summary>
/// Helpers for scene objects.
/// </summary>
public static class Utility
{
    /// <summary>
    /// Refuses a scene with more than one component of the type.
    /// </summary>
    public static void EnsureOneInstance<T>() where T : Component
    {
        if (UnityEngine.Object.FindObjectsOfType(typeof(T)).Length > 1)
        {
            throw new InvalidOperationException("Only one " + typeof(T).Name + " may be in the scene.");
        }
    }

    /// <summary>
    /// Creates a new object with the name and adds the component to it.
    /// </summary>
    public static T CreateComponent<T>(string name) where T : Component
    {
        return new GameObject(name).AddComponent<T>();
    }
}
