using UnityEngine;

/// <summary>
/// Moves the camera smoothly to keep the target in the middle of the view, at its own distance.
/// </summary>
[AddComponentMenu("Camera/Smooth Camera Follow")]
public class SmoothCameraFollow : MonoBehaviour
{
    public Transform target;
    public float SmoothTime = 0.3f;

    private Vector3 velocity;

    private void LateUpdate()
    {
        if (target == null)
        {
            return;
        }
        Vector3 goal = new Vector3(target.position.x, target.position.y, transform.position.z);
        transform.position = Vector3.SmoothDamp(transform.position, goal, ref velocity, SmoothTime);
    }
}
