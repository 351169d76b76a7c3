// The debug list of the file's shells: its DebugShellButtonFlags pick one, and it is worn
public class DebugShellList : ButtonList {

    public InventoryData.InventorySlot selectedValue;

    public void SelectShell() {
        ((ShellCollectable)selectedValue.LookupItem()).Equip();
    }
}
