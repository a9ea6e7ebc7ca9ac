using UnityEngine;

/// <summary>
/// Text or an image that takes no input.
/// </summary>
public class EvtLabel : EvtWidget
{
    public override void Draw()
    {
        GUI.Label(position, content, style ?? GUI.skin.label);
    }
}
