using UnityEngine;

/// <summary>
/// Plays a clip picked from ClipList on the object's AudioSource, at MaxVolume scaled by the
/// player's SoundVolume, or MusicVolume for music. A change of MaxVolume while playing is heard.
/// </summary>
[RequireComponent(typeof(AudioSource))]
[AddComponentMenu("Sound/Sound")]
public class Sound : MonoBehaviour
{
    #region Fields

    /// <summary>
    /// The volume settings of the player, from 0 to 1.
    /// </summary>
    public static float SoundVolume = 1f;
    public static float MusicVolume = 1f;

    private static readonly System.Random random = new System.Random();

    public AudioClip[] ClipList;
    public float MaxVolume = 1f;

    /// <summary>
    /// Music loops and follows MusicVolume.
    /// </summary>
    public bool IsMusic;

    #endregion

    public bool IsPlaying
    {
        get { return audio.isPlaying; }
    }

    private float Volume
    {
        get { return MaxVolume * (IsMusic ? MusicVolume : SoundVolume); }
    }

    public void Play()
    {
        audio.clip = ClipList[random.Next(ClipList.Length)];
        audio.loop = IsMusic;
        audio.volume = Volume;
        audio.Play();
    }

    public void Stop()
    {
        audio.Stop();
    }

    private void Update()
    {
        if (audio.isPlaying)
        {
            audio.volume = Volume;
        }
    }
}
