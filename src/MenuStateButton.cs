using UnityEngine;

/// <summary>
/// An object of the 3D menu scene that opens a menu screen when it is clicked while the main
/// screen shows.
/// </summary>
[AddComponentMenu("Menu/Menu State Button")]
public class MenuStateButton : MonoBehaviour
{
    public NewMainMenu Menu;
    public NewMainMenu.MenuState TargetState;

    private void OnMouseUpAsButton()
    {
        if (Menu.CurrentState == NewMainMenu.MenuState.Main)
        {
            Menu.AcceptSound.Play();
            Menu.SetState(TargetState);
        }
    }
}
