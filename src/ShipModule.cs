using UnityEngine;

/// <summary>
/// A module of the ship in a level. KeyBinding fires it; OffsetRotation is its rotation on the ship.
/// </summary>
[AddComponentMenu("Ship/Ship Module")]
public class ShipModule : MonoBehaviour
{
    public string KeyBinding = string.Empty;
    public Quaternion OffsetRotation = Quaternion.identity;
    public float Mass = 1f;
}
