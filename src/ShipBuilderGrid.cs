using UnityEngine;

/// <summary>
/// The ship builder's grid of module cells.
/// </summary>
public class ShipBuilderGrid : MonoBehaviour
{
    public static Vector3 GetWorldOffset(Point cell) { throw new System.NotImplementedException(); }
    public Vector3 LowerLeftCorner() { throw new System.NotImplementedException(); }
}
