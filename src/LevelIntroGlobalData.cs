using UnityEngine;

/// <summary>
/// Asset with the chapter intros, one for each level from build index 2, and the settings they share.
/// </summary>
public class LevelIntroGlobalData : ScriptableObject
{
    public LevelIntroData[] LevelIntros;
    public GUISkin Skin;

    /// <summary>
    /// Characters a second, while typing and while a key is held.
    /// </summary>
    public float TextSpeedNormal;
    public float TextSpeedFastForward;
    public float DoneTextAlphaSpeed;
    public float BlendFadeOutSpeed;

    public float HeadingPositionY;
    public float ImagePositionY;
    public float TextPositionY;
    public float TextWidth;
    public UnitySize DoneText;

    public AudioClip[] LetterSound;
    public AudioClip[] FastForwardSound;
}
