using UnityEngine;

/// <summary>
/// Attaches to an object the mementos that fit its components.
/// </summary>
public static class MementoManager
{
    /// <summary>
    /// A Breakable gets a BreakableMemento, which keeps the transform too; any other object a plain
    /// Memento.
    /// </summary>
    public static void ApplyMementosToObject(GameObject target)
    {
        if (target.GetComponent<Breakable>() != null)
        {
            target.AddComponent<BreakableMemento>();
        }
        else
        {
            target.AddComponent<Memento>();
        }
    }
}
