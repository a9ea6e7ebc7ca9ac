using System.Collections.Generic;

/// <summary>
/// Base of the widgets that hold other widgets; the children draw in the order they were added.
/// </summary>
public abstract class EvtContainer : EvtWidget
{
    protected readonly List<IEvtWidget> children = new List<IEvtWidget>();

    protected void AddChild(IEvtWidget widget)
    {
        if (!children.Contains(widget))
        {
            children.Add(widget);
        }
    }

    protected void RemoveChild(IEvtWidget widget)
    {
        children.Remove(widget);
    }

    /// <summary>
    /// Draws the enabled children; a handler may add or remove children while they draw.
    /// </summary>
    protected void DrawChildren()
    {
        foreach (IEvtWidget child in children.ToArray())
        {
            if (child.enabled)
            {
                child.Draw();
            }
        }
    }
}
