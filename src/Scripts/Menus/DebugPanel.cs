using System.Collections.Generic;

// The pause menu's debug tab: its event buttons are switched off when the menu closes.
public class DebugPanel : MenuWindow {
    public List<DebugEventButton> GetEventButtons() {
        return new List<DebugEventButton>(GetComponentsInChildren<DebugEventButton>(true));
    }
}
