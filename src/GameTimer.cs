/// <summary>
/// The level timer; Visible says whether the level shows it, as the profile's timer setting chose.
/// </summary>
public static class GameTimer
{
    public static bool Visible;
}
