using UnityEngine;

/// <summary>
/// Starts the ship builder for a ship that reaches it, draws the builder's GUI while it is open,
/// and builds the edited ship in the pod when the builder closes.
/// </summary>
[AddComponentMenu("Ship/Repair Pod")]
public class RepairPod : MonoBehaviour
{
    public ShipBuilder ShipBuilder;

    /// <summary>
    /// How near, in x and y, a ship must come to the pod to enter it.
    /// </summary>
    public float Radius = 2f;

    /// <summary>
    /// Set while a ship is in reach, so a ship enters once and must leave before it enters again.
    /// </summary>
    private bool occupied;

    void Update()
    {
        if (ShipBuilder.InBuildMode)
        {
            EvtWidgetManager.Update();
            return;
        }
        ShipIdentifier arrived = null;
        foreach (ShipIdentifier ship in FindObjectsOfType(typeof(ShipIdentifier)))
        {
            Vector3 distance = ship.transform.position - transform.position;
            if (new Vector2(distance.x, distance.y).magnitude <= Radius)
            {
                arrived = ship;
            }
        }
        if (arrived != null && !occupied)
        {
            Enter(arrived);
        }
        occupied = arrived != null;
    }

    /// <summary>
    /// Opens the builder over the scene as the ship's camera sees it.
    /// </summary>
    private void Enter(ShipIdentifier ship)
    {
        RenderTexture background = ShipBuilder.RenderBackgroundImage(ship.FollowingCamera.camera);
        EvtWidgetManager.RemoveAllWidgets();
        ShipBuilder.EnterBuilderMode(this, ship, null, background);
    }

    void OnGUI()
    {
        if (ShipBuilder.InBuildMode)
        {
            EvtWidgetManager.UpdateGUI();
        }
    }

    /// <summary>
    /// Builds the ship at the pod and has the camera follow it.
    /// </summary>
    public void ConstructShip(ShipBlueprint blueprint, SmoothCameraFollow camera)
    {
        ShipIdentifier ship = ShipAssembler.CreateShip(blueprint, transform.position);
        ship.FollowingCamera = camera;
        camera.target = ship.transform;
    }
}
