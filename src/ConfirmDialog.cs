using System;

/// <summary>
/// Asks a yes or no question.
/// </summary>
public class ConfirmDialog
{
    public enum Result { OK, Cancel }
    public void Show(Action<Result> callback, string text, string yes, string no) { throw new NotImplementedException(); }
    public void Hide() { throw new NotImplementedException(); }
}
