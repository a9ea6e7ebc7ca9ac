/// <summary>
/// Hands on a ship that was chosen or edited.
/// </summary>
public delegate void ShipLoaded(ShipBlueprint blueprint);
