using System;
using UnityEngine;

/// <summary>
/// One module of a ship design: its theme, its name, its key binding and its rotation.
/// </summary>
public class ShipModuleBlueprint : IEquatable<ShipModuleBlueprint>
{
    public ShipModuleBlueprint(string theme, string name) { throw new NotImplementedException(); }
    public ShipModuleBlueprint(string theme, string name, string keyBinding, Rotation45 rotation) { throw new NotImplementedException(); }
    public string Name { get { throw new NotImplementedException(); } }
    public string KeyBinding { get { throw new NotImplementedException(); } }
    public Rotation45 Rotation { get { throw new NotImplementedException(); } }
    public ShipModuleBlueprint Clone() { throw new NotImplementedException(); }
    public bool Equals(ShipModuleBlueprint other) { throw new NotImplementedException(); }
    public bool ModuleEquals(ShipModuleBlueprint other) { throw new NotImplementedException(); }
    public ShipModule CreateInGameModule(Transform parent) { throw new NotImplementedException(); }
    public ShipModuleSB CreateShipBuilderModule(Transform parent) { throw new NotImplementedException(); }
}
