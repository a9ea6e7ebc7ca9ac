/*
 * Builds the main menu scene. It places a camera and light, then empty locator objects that carry
 * only a name and a position. Next comes the NewMainMenu component, with its screens loaded from
 * Resources, its sounds and timings, and its own ship builder. Last come three clickable signs,
 * each bound to a menu state. Locator positions match the parts they face, so moving a sign or the
 * builder means moving its locator too.
 */
using UnityEngine;

public static partial class Scenes
{
    private static void BuildMainMenu()
    {
        Camera camera = Create("MainCamera", new Vector3(0f, 30f, -40f)).AddComponent<Camera>();
        camera.orthographicSize = 12f;
        Create("MenuLight", new Vector3(0f, 10f, -20f)).AddComponent<Light>();

        // Same position as the camera's start.
        Create("LocatorSplash", new Vector3(0f, 30f, -40f));
        Create("LocatorMain", new Vector3(0f, 0f, -30f));
        // Each sign's locator shares the sign's x and y and stands 14 units in front of it on z.
        Create("LocatorAdventure", new Vector3(-10f, 2f, -14f));
        Create("LocatorCredits", new Vector3(10f, 2f, -14f));
        Create("LocatorSettings", new Vector3(0f, 20f, -30f));
        Create("LocatorQuit", new Vector3(0f, -20f, -30f));
        // Both ship builder locators share x and y with the builder created below at (0, -100, 0).
        Create("LocatorShipBuilder", new Vector3(0f, -100f, -30f));
        Create("LocatorBrowseShips", new Vector3(0f, -100f, -40f));

        NewMainMenu menu = Create("NewMainMenu", Vector3.zero).AddComponent<NewMainMenu>();
        menu.WelcomeScreen = Load<GUISWelcome>("Screens/GUISWelcome");
        menu.MainScreen = Load<GUISScreen>("Screens/GUISScreen");
        menu.CreditsScreen = Load<GUISCredits>("Screens/GUISCredits");
        menu.SettingsScreen = Load<GUISSettings>("Screens/GUISSettings");
        menu.ShipOMaticScreen = Load<GUISShipOMatic>("Screens/GUISShipOMatic");
        menu.AdventureScreen = Load<GUISAdventure>("Screens/GUISAdventure");
        menu.QuitScreen = Load<GUISQuit>("Screens/GUISQuit");
        menu.AcceptSound = CreateSound("AcceptSound", menu.transform, "Accept");
        menu.BackSound = CreateSound("BackSound", menu.transform, "Back");
        menu.SelectSound = CreateSound("SelectSound", menu.transform, "Select");
        menu.Music = CreateSound("Music", menu.transform, "Music");
        // Only this sound is flagged as music, and only it gets a MusicHandler.
        menu.Music.IsMusic = true;
        menu.Music.gameObject.AddComponent<MusicHandler>();
        menu.MusicFadeTime = 1f;
        menu.DoubleClickTime = 0.3f;
        menu.mTransitionTime = 0.5f;
        menu.mTransitionSlowTime = 0.5f;
        // Fourteen entries, used as given.
        menu.PickupCount = new[] { 0, 4, 4, 5, 4, 5, 4, 5, 4, 5, 4, 5, 5, 6 };
        // Placed 100 units below the signs, in line with LocatorShipBuilder.
        menu.ShipBuilder = CreateShipBuilder(new Vector3(0f, -100f, 0f));

        CreateMenuButton(menu, "Adventure", new Vector3(-10f, 2f, 0f), NewMainMenu.MenuState.Adventure);
        CreateMenuButton(menu, "Credits", new Vector3(10f, 2f, 0f), NewMainMenu.MenuState.Credits);
        CreateMenuButton(menu, "Ship-O-Matic", new Vector3(0f, -8f, 0f), NewMainMenu.MenuState.ShipBuilder);
    }

    /// <summary>
    /// A clickable sign of the 3D menu that opens a screen.
    /// </summary>
    private static void CreateMenuButton(NewMainMenu menu, string name, Vector3 position, NewMainMenu.MenuState state)
    {
        // Each sign is an 8 by 4 by 1 block, and its button keeps both the menu and the state to
        // switch to.
        GameObject sign = Create(name, position);
        sign.AddComponent<Renderer>().size = new Vector3(8f, 4f, 1f);
        MenuStateButton button = sign.AddComponent<MenuStateButton>();
        button.Menu = menu;
        button.TargetState = state;
    }
}
