using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The ship builder's panels, toolbox and buttons.
/// </summary>
public class ShipBuilderGui
{
    public ShipBuilderController Controller;
    public ShipBuilderGrid Grid;
    public ShipBlueprint safeCopy;
    public string lastFilename;
    public bool DisableExitHotKey;
    public ShipBuilderGui(ShipBuilder shipBuilder) { throw new System.NotImplementedException(); }
    public void CreateGui(GUISkin skin, List<ShipBuilderModuleTracker.Module> modules) { throw new System.NotImplementedException(); }
    public void Update() { throw new System.NotImplementedException(); }
    public void DestroyGui() { throw new System.NotImplementedException(); }
}
