using UnityEngine;

/// <summary>
/// A level as the adventure list shows it.
/// </summary>
[System.Serializable]
public class LevelInfo
{
    public string Name;
    public string Description;
    public Texture Preview;
}
