using System;
using UnityEngine;

/// <summary>
/// One module of a ship design: its theme, its name, its key binding and its rotation. The
/// module's prefabs are "Modules/Theme/Name" for the game and "BuilderModules/Theme/Name" for the
/// ship builder, under Resources.
/// </summary>
public class ShipModuleBlueprint : IEquatable<ShipModuleBlueprint>
{
    #region Fields

    private readonly string theme;
    private readonly string name;
    private readonly string keyBinding;
    private readonly Rotation45 rotation;

    #endregion

    public ShipModuleBlueprint(string theme, string name)
        : this(theme, name, string.Empty, Rotation45.Degrees0)
    {
    }

    public ShipModuleBlueprint(string theme, string name, string keyBinding, Rotation45 rotation)
    {
        this.theme = theme;
        this.name = name;
        this.keyBinding = keyBinding;
        this.rotation = rotation;
    }

    #region Properties

    public string Name
    {
        get { return name; }
    }

    /// <summary>
    /// The key that fires the module; empty keeps the binding of the module's prefab.
    /// </summary>
    public string KeyBinding
    {
        get { return keyBinding; }
    }

    public Rotation45 Rotation
    {
        get { return rotation; }
    }

    /// <summary>
    /// The rotation as a turn about the z axis, 45 degrees a step.
    /// </summary>
    public Quaternion OffsetRotation
    {
        get { return Quaternion.Euler(0f, 0f, 45f * (int)rotation); }
    }

    #endregion

    public ShipModuleBlueprint Clone()
    {
        return new ShipModuleBlueprint(theme, name, keyBinding, rotation);
    }

    #region Equality

    public bool Equals(ShipModuleBlueprint other)
    {
        return ModuleEquals(other) && keyBinding == other.keyBinding;
    }

    /// <summary>
    /// The same module placed the same way; the key binding is not compared.
    /// </summary>
    public bool ModuleEquals(ShipModuleBlueprint other)
    {
        return other != null && theme == other.theme && name == other.name && rotation == other.rotation;
    }

    #endregion

    #region Module creation

    /// <summary>
    /// Creates the module for a level under parent, with this key binding and rotation.
    /// </summary>
    public ShipModule CreateInGameModule(Transform parent)
    {
        ShipModule module = Instantiate("Modules/", parent).GetComponent<ShipModule>();
        if (keyBinding != string.Empty)
        {
            module.KeyBinding = keyBinding;
        }
        module.OffsetRotation = OffsetRotation;
        return module;
    }

    /// <summary>
    /// Creates the module as the ship builder shows it, under parent.
    /// </summary>
    public ShipModuleSB CreateShipBuilderModule(Transform parent)
    {
        ShipModuleSB module = Instantiate("BuilderModules/", parent).GetComponent<ShipModuleSB>();
        module.Blueprint = this;
        return module;
    }

    private GameObject Instantiate(string folder, Transform parent)
    {
        UnityEngine.Object prefab = Resources.Load(folder + theme + "/" + name, typeof(GameObject));
        GameObject module = (GameObject)UnityEngine.Object.Instantiate(prefab, parent.position, parent.rotation);
        module.transform.parent = parent;
        return module;
    }

    #endregion
}
