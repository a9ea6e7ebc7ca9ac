using UnityEngine;

/// <summary>
/// Joins the modules under it into one ship body.
/// </summary>
[RequireComponent(typeof(Rigidbody))]
[AddComponentMenu("Ship/Composite Builder")]
public class CompositeBuilder : MonoBehaviour
{
    /// <summary>
    /// The body's mass is the sum of its modules' and its centre of mass their weighted middle.
    /// </summary>
    public void Build()
    {
        float mass = 0f;
        Vector3 weighted = Vector3.zero;
        foreach (ShipModule module in GetComponentsInChildren(typeof(ShipModule)))
        {
            mass += module.Mass;
            weighted += transform.InverseTransformPoint(module.transform.position) * module.Mass;
        }
        if (mass > 0f)
        {
            rigidbody.mass = mass;
            rigidbody.centerOfMass = weighted / mass;
        }
    }
}
