using System;

/// <summary>
/// A tutorial that runs inside the ship builder; the caller of EnterBuilderMode hands one in.
/// </summary>
public interface ITutorialScript
{
    ShipBuilderController Controller { get; set; }
    ShipBuilderGrid Grid { get; set; }
    ShipBuilderGui GUI { get; set; }

    event Action OnTutorialDone;

    void Initialize();
    void Update();
    void Cleanup();
}
