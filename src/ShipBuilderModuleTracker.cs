using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps track of the modules the player has for the ship builder, as builder modules with a
/// count each.
/// </summary>
public class ShipBuilderModuleTracker
{
    /// <summary>
    /// A kind of module and how many the player has.
    /// </summary>
    public class Module
    {
        public ShipModuleSB ShipModule;
        public int Count;
    }

    private readonly List<Module> modules = new List<Module>();

    /// <summary>
    /// While set, every ship can be afforded.
    /// </summary>
    public bool UnlimitedModules;

    public void AddModule(ShipModuleSB module, int count)
    {
        modules.Add(new Module { ShipModule = module, Count = count });
    }

    /// <summary>
    /// Forgets every module and destroys their objects.
    /// </summary>
    public void Clear()
    {
        foreach (Module module in modules)
        {
            Object.Destroy(module.ShipModule.gameObject);
        }
        modules.Clear();
    }

    public List<Module> GetModuleList()
    {
        return new List<Module>(modules);
    }

    /// <summary>
    /// How many modules of the same name the player has.
    /// </summary>
    public int GetTotalModuleCount(ShipModuleSB module)
    {
        return GetCount(module.Blueprint.Name);
    }

    private int GetCount(string moduleName)
    {
        int count = 0;
        foreach (Module module in modules)
        {
            if (module.ShipModule.Blueprint.Name == moduleName)
            {
                count += module.Count;
            }
        }
        return count;
    }

    /// <summary>
    /// True when unlimited, else when the player has every module the ship uses, its root aside.
    /// </summary>
    public bool CanAfford(ShipBlueprint blueprint)
    {
        if (UnlimitedModules)
        {
            return true;
        }
        Dictionary<string, int> used = new Dictionary<string, int>();
        foreach (ShipBlueprint.ModuleBlueprint module in blueprint)
        {
            if (!module.IsRoot)
            {
                string moduleName = module.Blueprint.Name;
                used[moduleName] = (used.ContainsKey(moduleName) ? used[moduleName] : 0) + 1;
            }
        }
        foreach (KeyValuePair<string, int> pair in used)
        {
            if (pair.Value > GetCount(pair.Key))
            {
                return false;
            }
        }
        return true;
    }
}
