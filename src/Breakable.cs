using UnityEngine;

/// <summary>
/// The break settings of an object that breaks on a hard enough impact.
/// </summary>
[AddComponentMenu("Physics/Breakable")]
public class Breakable : MonoBehaviour
{
    public enum BreakableMethod
    {
        Destroy,
        Shrink
    }

    public bool notYetCollided = true;
    public float impactForceThreshold = 10f;
    public BreakableMethod breakableMethod;
    public Vector3 desiredSize = Vector3.one;
}
