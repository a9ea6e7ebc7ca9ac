/// <summary>
/// Switches the timed tooltips off, as the dialogs do while they are open.
/// </summary>
public static class EvtToolTip
{
    public static bool Disable;
}
