using UnityEngine;

/// <summary>
/// A module as the ship builder shows it; it knows the blueprint it was made from.
/// </summary>
[AddComponentMenu("Ship/Ship Builder Module")]
public class ShipModuleSB : MonoBehaviour
{
    public ShipModuleBlueprint Blueprint;
}
