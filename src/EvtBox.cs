using UnityEngine;

/// <summary>
/// A framed box, used for backgrounds and previews; it takes no input.
/// </summary>
public class EvtBox : EvtWidget
{
    public override void Draw()
    {
        GUI.Box(position, content, style ?? GUI.skin.box);
    }
}
