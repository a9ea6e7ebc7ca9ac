using UnityEngine;

/// <summary>
/// Where the ship builder's buttons are drawn.
/// </summary>
[System.Serializable]
public class SBGUIButtons
{
}
