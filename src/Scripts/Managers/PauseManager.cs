// Whether the game may be paused now: locked while the no-clip camera flies, off on the title screen.
public class PauseManager
{
	public static PauseManager instance = new PauseManager();
	public static UnityEngine.Camera uiCamera; // The camera that draws the UI
	public bool pauseLocked;
	public bool TitleScreenIsActive;
}
