using UnityEngine;

// Shared state and helpers of the menu windows and HUD bars.
public static class F {
    public const int MAX_UMAMI = 100;

    // Raised by whatever takes the input away from the menus (loading, cutscenes); windows then ignore theirs.
    public static bool menuInputBlocked;
    // Once set, a window opened while the pause menu is up waits until it closes.
    public static bool LearnedPauseAfterUse;
    public static MenuWindow pauseMenu;
    public static bool windowPausing;

    public static bool PlayerInputBlocked() {
        return menuInputBlocked;
    }

    // The action's button glyph, drawn from the TMP sprite asset whose sprites are named after the actions.
    public static string Icon(string action) {
        return "<sprite name=\"" + action + "\">";
    }

    // Re-reads the open windows: any of them may pause the game or show the mouse.
    public static void ConsiderPlaceableStates() {
        bool pause = false, mouse = false;
        foreach (var w in Object.FindObjectsOfType<MenuWindow>()) {
            if (w.windowActive) {
                pause |= w.pauseWhileOpen;
                mouse |= w.showMouseWhileOpen;
            }
        }
        windowPausing = pause;
        Cursor.visible = mouse;
    }
}
