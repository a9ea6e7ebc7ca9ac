using UnityEngine;

/// <summary>
/// The game's mouse cursor: whether it shows and which kind.
/// </summary>
public static class Cursor
{
    public enum Type
    {
        Normal
    }

    /// <summary>
    /// Shows or hides the mouse cursor.
    /// </summary>
    public static bool Visible
    {
        get { return Screen.showCursor; }
        set { Screen.showCursor = value; }
    }

    public static Type CursorType = Type.Normal;
}
