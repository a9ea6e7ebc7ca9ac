using UnityEngine;

/// <summary>
/// The quit question.
/// </summary>
public class GUISQuit : ScriptableObject
{
    public GUIWindowSetup Window;
    public GUIBaseSetup Text;
    public GUIBaseSetup OKButton;
    public GUIBaseSetup CancelButton;
}
