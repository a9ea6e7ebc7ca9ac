/*
 * Asset holding the GUI layout data for the ship builder panels and buttons.
 */
using UnityEngine;

public class ShipBuilderGUISettings : ScriptableObject
{
    public GuiLayoutData TopPanelLayout;    
    public GuiLayoutData LeftPanelLayout;
    public GuiLayoutData ToolBoxLayout;
    public SBGUIButtons ButtonLayout;
}
