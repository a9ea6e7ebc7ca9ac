/*
 * Snapshots the local position, rotation and scale of its transform, and LoadMemento puts them
 * back. Calling SaveMemento again retakes the snapshot.
 */
using UnityEngine;

/// <summary>
/// Keeps the object's transform state: taken in Awake, put back by LoadMemento.
/// </summary>
[AddComponentMenu("Persistency/Memento/Memento")]
public class Memento : MonoBehaviour
{
    private Vector3 mementoPosition;
    private Quaternion mementoRotation;
    private Vector3 mementoScale;

    /// <summary>
    /// Because the snapshot is taken in Awake, LoadMemento returns the object to its starting state
    /// until SaveMemento is called again.
    /// </summary>
    public virtual void Awake()
    {
        SaveMemento();
    }

    public virtual void SaveMemento()
    {
        mementoPosition = transform.localPosition;
        mementoRotation = transform.localRotation;
        mementoScale = transform.localScale;
    }

    public virtual void LoadMemento()
    {
        transform.localPosition = mementoPosition;
        transform.localRotation = mementoRotation;
        transform.localScale = mementoScale;
    }
}
