/// <summary>
/// The dialogs the menus share.
/// </summary>
public static class GUIDialogs
{
    public static CreateDialog CreateDialog = new CreateDialog();
    public static ManageDialog ManageDialog = new ManageDialog();
    public static ConfirmDialog ConfirmDialog = new ConfirmDialog();
    public static MessageDialog MessageDialog = new MessageDialog();
}
