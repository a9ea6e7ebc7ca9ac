using System.Linq;
using UnityEngine;

/// <summary>
/// Identifies that a gameobject is a ship created using the ShipBlueprint class.
/// </summary>
[AddComponentMenu("Core/Ship Identifier")]
public class ShipIdentifier : MonoBehaviour
{
    #region Fields

    /// <summary>
    /// The blueprint the ship is build from. This is useful if you need to save the ship after the level have exited.
    /// </summary>
    [HideInInspector()]
    public ShipBlueprint Blueprint;

    /// <summary>
    /// A reference to the smooth camera. This is used for changing the speed of the camera to match the sizes of
    /// the ship.
    /// </summary>
    [HideInInspector()]
    public SmoothCameraFollow FollowingCamera;

    [HideInInspector()]
    /// <summary>
    /// Y-axis offset from Start of level to this
    /// </summary>
    public float OffsetY;
    #endregion
}
