using UnityEngine;

/// <summary>
/// Asset with the ship designs dialog's skin, sizes, layouts and tooltips.
/// </summary>
public class GUIData_SaveLoadDialog : ScriptableObject
{
    /// <summary>
    /// Button places in save and load mode.
    /// </summary>
    [System.Serializable]
    public class SaveLoadButtons
    {
        public Rect ShipNameField;
        public Rect SaveLoadButton;
        public Rect CancelButton;
        public Rect DeleteButton;
    }

    /// <summary>
    /// Button places in browse mode, which has the edit button too.
    /// </summary>
    [System.Serializable]
    public class BrowseButtons
    {
        public Rect ShipNameField;
        public Rect OKButton;
        public Rect EditButton;
        public Rect CancelButton;
        public Rect DeleteButton;
    }

    public GUISkin CurrentSkin;

    public float WindowWidth;
    public float WindowHeight;
    public float ListButtonHeight;
    public float ListButtonOffset;
    public Rect ShipListBackground;
    public Rect ShipList;
    public Rect PreviewArea;
    public Rect ShipNameLabel;
    public SaveLoadButtons SaveLoadLayout;
    public BrowseButtons BrowseLayout;

    public string SaveTooltip;
    public string SaveDisabledTooltip;
    public string CancelSaveTooltip;
    public string LoadTooltip;
    public string LoadDisabledTooltip;
    public string CancelLoadTooltip;
    public string BrowseOKTooltip;
    public string BrowseOKDisabledTooltip;
    public string CancelEditTooltip;
    public string EditTooltip;
    public string EditDisabledTooltip;
    public string DeleteTooltip;
    public string DeleteDisabledTooltip;
}
