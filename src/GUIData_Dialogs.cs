using UnityEngine;

/// <summary>
/// Asset with the skin and layouts of the profile, confirm and message dialogs. Places are
/// relative to the dialog's window, which is centred on the screen.
/// </summary>
public class GUIData_Dialogs : ScriptableObject
{
    /// <summary>
    /// One dialog's window size and places: Text is the message or heading, Label and Field the
    /// name label and field (or Field the profile list, Row its first row), Buttons in the order
    /// each dialog names.
    /// </summary>
    [System.Serializable]
    public class Layout
    {
        public Vector2 Size;
        public Rect Text;
        public GUIStyle TextStyle;
        public Rect Label;
        public Rect Field;
        public Rect Row;
        public Rect[] Buttons;
    }

    public GUISkin CurrentSkin;

    public Layout MessageLayout;
    public Layout ConfirmLayout;
    public Layout CreateLayout;
    public Layout ManageLayout;
}
