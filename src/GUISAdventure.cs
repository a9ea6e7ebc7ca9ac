using UnityEngine;

/// <summary>
/// The adventure screen: the level list on the left, the chosen level's panel on the right.
/// </summary>
public class GUISAdventure : ScriptableObject
{
    /// <summary>
    /// The panel of the chosen level.
    /// </summary>
    [System.Serializable]
    public class LevelPanel
    {
        public AspectRatioPosition Rect;
        public GUIBaseSetup NameLabel;
        public GUIBaseSetup DescriptionLabel;
        public GUIBaseSetup PreviewImage;
        public GUIBaseSetup PartsLabel;
        public GUIBaseSetup TimeLabel;
        public GUIBaseSetup TimerCheckbox;
        public GUIBaseSetup PlayButton;
        public GUIBaseSetup SelectShipButton;
    }

    public GUIWindowSetup Window;
    public GUIBaseSetup Title;
    public GUIBaseSetup BackButton;
    public GUIBaseSetup BackgroundLeft;
    public GUIBaseSetup BackgroundRight;
    public GUIScrollViewSetup ScrollView;
    public GUILevelItemSetup ScrollViewItem;
    public LevelPanel RightPanel;

    /// <summary>
    /// One entry for each level, in play order.
    /// </summary>
    public LevelInfo[] LevelInfo;
}
