using UnityEngine;

/// <summary>
/// Frames shown one after another at FramesPerSecond; Update advances by Time.deltaTime.
/// </summary>
[System.Serializable]
public class GUIAnimation
{
    public Texture2D[] Frames;
    public float FramesPerSecond = 10f;

    private float time;

    public Texture2D CurrentFrame
    {
        get { return Frames[(int)(time * FramesPerSecond) % Frames.Length]; }
    }

    public float Width
    {
        get { return CurrentFrame.width; }
    }

    public float Height
    {
        get { return CurrentFrame.height; }
    }

    public void Update()
    {
        time += Time.deltaTime;
    }
}
