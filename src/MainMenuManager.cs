/*
 * Closes the main menu by deactivating its assigned menu object.
 */
using UnityEngine;

public class MainMenuManager : SingletonScript<MainMenuManager> {
    public GameObject menu;

    public void ForceMenuClosed() {
        menu.SetActive(false);
    }
}
