using UnityEngine;

/// <summary>
/// Widgets placed relative to the group and clipped to it.
/// </summary>
public class EvtGroup : EvtContainer
{
    public void Add(IEvtWidget widget)
    {
        AddChild(widget);
    }

    public void Remove(IEvtWidget widget)
    {
        RemoveChild(widget);
    }

    public override void Draw()
    {
        GUI.BeginGroup(position);
        DrawChildren();
        GUI.EndGroup();
    }
}
