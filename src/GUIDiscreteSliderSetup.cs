using UnityEngine;

/// <summary>
/// Setup of a slider for whole numbers.
/// </summary>
[System.Serializable]
public class GUIDiscreteSliderSetup
{
    public AspectRatioPosition Position;
    public GUIStyle ThumbStyle;
    public GUIStyle SliderStyle;
    public int Size;
    public int Start;
    public int End;
    public int Value;
    public int Id;
    public bool Horizontal = true;
}
