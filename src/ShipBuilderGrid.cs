using UnityEngine;

/// <summary>
/// The ship builder's square grid of module cells, centred on the object; the ship's root module
/// sits in the middle cell.
/// </summary>
[AddComponentMenu("Ship/Ship Builder Grid")]
public class ShipBuilderGrid : MonoBehaviour
{
    /// <summary>
    /// The side of a cell in world units.
    /// </summary>
    public const float CellSize = 2f;

    /// <summary>
    /// Cells on each side of the grid.
    /// </summary>
    public int Cells = 21;

    /// <summary>
    /// The offset of a cell from the root module's cell.
    /// </summary>
    public static Vector3 GetWorldOffset(Point cell)
    {
        return new Vector3(cell.x * CellSize, cell.y * CellSize, 0f);
    }

    public Vector3 LowerLeftCorner()
    {
        float half = Cells * CellSize / 2f;
        return transform.position - new Vector3(half, half, 0f);
    }
}
