/// <summary>
/// The eight neighbouring cells of a module on the ship grid.
/// </summary>
public enum SnapDirection
{
    Right,
    TopRight,
    Top,
    TopLeft,
    Left,
    BottomLeft,
    Bottom,
    BottomRight
}
