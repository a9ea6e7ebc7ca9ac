/// <summary>
/// A module's rotation in eight steps of 45 degrees, stored as the step's number.
/// </summary>
public enum Rotation45
{
    Degrees0,
    Degrees45,
    Degrees90,
    Degrees135,
    Degrees180,
    Degrees225,
    Degrees270,
    Degrees315
}
