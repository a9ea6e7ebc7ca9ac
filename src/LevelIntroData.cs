using UnityEngine;

/// <summary>
/// The intro of one chapter: its image and its text, '|' marking a line break.
/// </summary>
[System.Serializable]
public class LevelIntroData
{
    public Texture Image;
    public string Text;
}
