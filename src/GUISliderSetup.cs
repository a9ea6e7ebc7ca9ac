using UnityEngine;

/// <summary>
/// Setup of a slider for a float.
/// </summary>
[System.Serializable]
public class GUISliderSetup
{
    public AspectRatioPosition Position;
    public GUIStyle ThumbStyle;
    public GUIStyle SliderStyle;
    public float Size;
    public float Start;
    public float End;
    public float Value;
    public int Id;
    public bool Horizontal = true;
}
