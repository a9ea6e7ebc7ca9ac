using UnityEngine;

/// <summary>
/// Runs the edits of a ship builder session.
/// </summary>
public class ShipBuilderController : MonoBehaviour
{
    public ShipBuilderGrid Grid;
    public void EnterShipBuilder(ShipBlueprint blueprint) { throw new System.NotImplementedException(); }
    public ShipBlueprint ExitShipBuilder() { throw new System.NotImplementedException(); }
    public ShipBlueprint GetCurrentBlueprint() { throw new System.NotImplementedException(); }
}
