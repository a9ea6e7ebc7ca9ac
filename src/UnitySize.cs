/// <summary>
/// A width and a height in pixels, as set in a data asset.
/// </summary>
[System.Serializable]
public class UnitySize
{
    public float Width;
    public float Height;
}
