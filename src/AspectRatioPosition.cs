using UnityEngine;

/// <summary>
/// A widget's rect for each aspect ratio it was laid out for; GetPosition picks the nearest one.
/// </summary>
[System.Serializable]
public class AspectRatioPosition
{
    [System.Serializable]
    public class Entry
    {
        public float AspectRatio;
        public Rect Position;
    }

    public Entry[] Positions;

    public Rect GetPosition(float aspectRatio)
    {
        Entry nearest = Positions[0];
        foreach (Entry entry in Positions)
        {
            if (Mathf.Abs(entry.AspectRatio - aspectRatio) < Mathf.Abs(nearest.AspectRatio - aspectRatio))
            {
                nearest = entry;
            }
        }
        return nearest.Position;
    }
}
