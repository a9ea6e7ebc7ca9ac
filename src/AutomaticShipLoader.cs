using UnityEngine;

[AddComponentMenu("Ship/Automatic Ship Loader")]
/// <summary>
/// Loads the selected ship into the scene.
/// </summary>
[ExecuteInEditMode]
public class AutomaticShipLoader : MonoBehaviour
{
    #region Fields

    /// <summary>
    /// When set, this ship is used instead of the DefaultShip.
    /// </summary>
    /// <remarks>
    /// Note that the ShipToUseInNextLevel value is reset when a new profile is selected,
    /// which means that should the ship builder not have saved the ship blueprint in the
    /// new profile, the player is unable to repair his ship, before he loads the profile, that
    /// previously had the ship builded saved. 
    /// </remarks>
    internal static ShipBlueprint ShipToUseInNextLevel;
    public SmoothCameraFollow MainCamera;

    #endregion

    private void Awake()
    {
        if (Application.isPlaying)
        {
            CreateShip();
        }
    }

    /// <summary>
    /// Creates a ship synced with the previous one.
    /// </summary>
    public ShipIdentifier CreateShip()
    {
        ShipBlueprint loaded = ShipToUseInNextLevel;

        if (loaded == null)
        {
            loaded = ShipBlueprint.LoadShip(ShipBlueprint.DefaultShipName);
        }

        // The z of the loader's position is dropped, which places the ship on the z = 0 plane.
        ShipIdentifier returnValue = ShipAssembler.CreateShip(loaded,
            new Vector3(transform.position.x, transform.position.y));

        returnValue.FollowingCamera = MainCamera;
        MainCamera.target = returnValue.transform;
        return returnValue;
    }


    void Update()
    {
        Vector3 pos = transform.position;
        // Keeps the loader on z = 0 in edit mode too, since the component runs with
        // ExecuteInEditMode.
        transform.position = new Vector3(pos.x, pos.y);
    }
}
