using System.Collections.Generic;
using UnityEngine;

public sealed class ShipLight : MonoBehaviour
{
    static ShipLight instance;

    /// <summary>
    /// Keyed by the rocket component, so each rocket holds one latest intensity and repeated calls
    /// never pile up.
    /// </summary>
    Dictionary<UnityEngine.Component, float> RocketLevels = new Dictionary<UnityEngine.Component, float>();

    float TotalIntensity;

    /// <summary>
    /// Gets The singletons instance of this class.
    /// </summary>
    public static ShipLight Instance
    {
        get
        {
            return instance;
        }
    }

    /// <summary>
    /// Registers the first instance as the singleton instance.
    /// </summary>
    void Awake()
    {
        // Later instances stay unregistered, so only the first one gets rocket intensities.
        if (instance == null)
        {
            instance = this;
        }
    }

    /// <summary>
    /// Updates the ship light with the total of the sum of rockets.
    /// </summary>
    void Update()
    {
        TotalIntensity = 0f;

        foreach (var item in RocketLevels)
        {
            TotalIntensity += item.Key != null ? item.Value : 0f;
        }

        // The light is switched off only when every rocket reports exactly zero.
        if (TotalIntensity == 0)
        {
            light.enabled = false;
        }
        else
        {
            light.enabled = true;
            // The sum is not clamped, so many rockets can push it past one.
            light.intensity = TotalIntensity;
        }
    }

    public void SetLight(UnityEngine.Component rocketID, float intensity)
    {
        if (!RocketLevels.ContainsKey(rocketID))
        {
            RocketLevels.Add(rocketID, intensity);
        }
        else
        {
            RocketLevels[rocketID] = intensity;
        }
    }
}
