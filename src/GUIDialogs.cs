using UnityEngine;

/// <summary>
/// The dialogs the menus share. Each is a window that the scene's EvtWidgetManager draws while it
/// is shown, laid out from the Data/DialogsData asset.
/// </summary>
public static class GUIDialogs
{
    public static CreateDialog CreateDialog = new CreateDialog();
    public static ManageDialog ManageDialog = new ManageDialog();
    public static ConfirmDialog ConfirmDialog = new ConfirmDialog();
    public static MessageDialog MessageDialog = new MessageDialog();

    private static GUIData_Dialogs settings;

    /// <summary>
    /// The layout asset, loaded on first use.
    /// </summary>
    internal static GUIData_Dialogs Settings
    {
        get
        {
            if (settings == null)
            {
                settings = Resources.Load("Data/DialogsData", typeof(GUIData_Dialogs)) as GUIData_Dialogs;
            }
            return settings;
        }
    }

    /// <summary>
    /// Adds a button raising pressed to the window.
    /// </summary>
    internal static EvtButton AddButton(EvtWindow window, string text, ButtonEvent pressed)
    {
        EvtButton button = new EvtButton();
        button.content = new GUIContent(text);
        button.Pressed += pressed;
        window.AddWidget(button);
        return button;
    }

    /// <summary>
    /// Lays the window out centred on the screen, its text and buttons at the layout's places, and
    /// shows it in front of the other widgets, so it takes the clicks first.
    /// </summary>
    internal static void Show(EvtWindow window, GUIData_Dialogs.Layout layout, EvtLabel text, params EvtButton[] buttons)
    {
        GUISkin skin = Settings.CurrentSkin;
        window.WindowStyle = skin.FindStyle("WindowBG");
        window.position = new Rect((EvtWidgetManager.Width - layout.Size.x) / 2, (EvtWidgetManager.Height - layout.Size.y) / 2,
            layout.Size.x, layout.Size.y);
        text.position = layout.Text;
        text.style = layout.TextStyle;
        for (int i = 0; i < buttons.Length; i++)
        {
            buttons[i].position = layout.Buttons[i];
            buttons[i].enabledStyle = skin.button;
        }
        EvtWidgetManager.AddWidget(window);
        window.SetFocus();
    }
}
