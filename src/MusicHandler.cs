using UnityEngine;

/// <summary>
/// Marks the scene's music: a Sound on the same object.
/// </summary>
[RequireComponent(typeof(Sound))]
[AddComponentMenu("Sound/Music Handler")]
public class MusicHandler : MonoBehaviour
{
    /// <summary>
    /// Starts the scene's music unless it is already playing.
    /// </summary>
    public static void StartMusic()
    {
        foreach (MusicHandler handler in FindObjectsOfType(typeof(MusicHandler)))
        {
            Sound music = handler.GetComponent<Sound>();
            if (!music.IsPlaying)
            {
                music.Play();
            }
        }
    }
}
