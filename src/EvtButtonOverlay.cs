using UnityEngine;

/// <summary>
/// A button with OverlayStyle drawn over it, such as a frame around a level preview.
/// </summary>
public class EvtButtonOverlay : EvtButton
{
    public GUIStyle OverlayStyle;

    public override void Draw()
    {
        base.Draw();
        if (OverlayStyle != null)
        {
            GUI.Box(position, GUIContent.none, OverlayStyle);
        }
    }
}
