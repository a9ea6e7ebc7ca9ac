using UnityEngine;

/// <summary>
/// Asset with the results window's skin, style names, places and tooltips.
/// </summary>
public class GUIData_ResultsScreen : ScriptableObject
{
    public GUISkin CurrentSkin;

    public float WindowWidth;
    public float WindowHeight;
    public Rect PreviewArea;
    public Rect StatsFrame;
    public Rect StatsHeader;
    public Rect StatsText;
    public Rect StatsNumbers;
    public Rect PartsFrame;
    public UnitySize PartsHeader;

    /// <summary>
    /// Parts shown in each row, and the pixels between them.
    /// </summary>
    public int PartRows;
    public int PartsOffset;

    public Rect NextButton;
    public Rect ReplayButton;
    public Rect MenuButton;
    public Rect BrowseShipsButton;
    public Rect EditButton;
    public Rect UseTimerPosition;

    public string NextButtonStyle;
    public string ReplayButtonStyle;
    public string MenuButtonStyle;
    public string BrowseShipsButtonStyle;
    public string EditButtonStyle;
    public string UseTimerStyle;

    public string UseTimerText;
    public string NextTooltip;
    public string ReplayTooltip;
    public string MenuTooltip;
    public string BrowseTooltip;
    public string EditTooltip;
    public string UseTimerTooltip;
}
