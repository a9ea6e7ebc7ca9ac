using System;

/// <summary>
/// Lists the profiles to select, create, copy and delete.
/// </summary>
public class ManageDialog
{
    public event Action Closed;
    public void Show() { throw new NotImplementedException(); }
}
