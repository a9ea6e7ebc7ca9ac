using UnityEngine;

/// <summary>
/// A module as the ship builder shows it.
/// </summary>
public class ShipModuleSB : MonoBehaviour
{
    public ShipModuleBlueprint Blueprint;
}
