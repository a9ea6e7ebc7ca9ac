using UnityEngine;

/// <summary>
/// Starts the ship builder for a ship that reaches it.
/// </summary>
public class RepairPod : MonoBehaviour
{
    public void ConstructShip(ShipBlueprint blueprint, SmoothCameraFollow camera) { throw new System.NotImplementedException(); }
}
