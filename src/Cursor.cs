/// <summary>
/// The game's mouse cursor: whether it shows and which kind.
/// </summary>
public static class Cursor
{
    public enum Type
    {
        Normal
    }

    public static bool Visible;
    public static Type CursorType = Type.Normal;
}
