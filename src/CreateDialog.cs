using System;

/// <summary>
/// Asks for a new profile's name.
/// </summary>
public class CreateDialog
{
    public void ShowCreate(Action<bool> callback, bool cancelable) { throw new NotImplementedException(); }
    public void Hide() { throw new NotImplementedException(); }
}
