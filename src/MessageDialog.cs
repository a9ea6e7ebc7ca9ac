using System;

/// <summary>
/// Shows a message until it is closed.
/// </summary>
public class MessageDialog
{
    public void Show(Action callback, string text, string ok) { throw new NotImplementedException(); }
    public void Hide() { throw new NotImplementedException(); }
}
