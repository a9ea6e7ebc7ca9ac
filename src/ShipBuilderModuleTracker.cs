using System.Collections.Generic;

/// <summary>
/// Keeps track of the modules the player has for the ship builder.
/// </summary>
public class ShipBuilderModuleTracker
{
    public class Module
    {
        public ShipModuleSB ShipModule;
        public int Count;
    }

    public bool UnlimitedModules;
    public void AddModule(ShipModuleSB module, int count) { throw new System.NotImplementedException(); }
    public void Clear() { throw new System.NotImplementedException(); }
    public List<Module> GetModuleList() { throw new System.NotImplementedException(); }
    public int GetTotalModuleCount(ShipModuleSB module) { throw new System.NotImplementedException(); }
    public bool CanAfford(ShipBlueprint blueprint) { throw new System.NotImplementedException(); }
}
