using UnityEngine;

/// <summary>
/// A module of the ship in a level.
/// </summary>
public class ShipModule : MonoBehaviour
{
    public string KeyBinding = string.Empty;
    public Quaternion OffsetRotation = Quaternion.identity;
}
