using UnityEngine;

/// <summary>
/// Joins the modules under it into one ship body.
/// </summary>
[RequireComponent(typeof(Rigidbody))]
public class CompositeBuilder : MonoBehaviour
{
    public void Build() { throw new System.NotImplementedException(); }
}
