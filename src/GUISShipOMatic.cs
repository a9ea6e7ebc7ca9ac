using UnityEngine;

/// <summary>
/// The Ship-O-Matic screen: build a new ship or browse the saved ones.
/// </summary>
public class GUISShipOMatic : ScriptableObject
{
    public GUIBaseSetup Background;
    public GUIBaseSetup WindowLabel;
    public GUIBaseSetup BackButton;
    public GUIBaseSetup BrowseButton;
    public GUIBaseSetup BuildButton;
}
