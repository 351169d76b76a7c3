// The activity the player is taken into outside of play (the moon snail shell's menu): while it runs the player has no
// control, and gets it back on leaving it.
public static class ActivityManager
{
	public enum Type { MSS_MENU }

	public static void EnterImmediate(Type type)
	{
		Player.isControllable = false;
	}

	public static void Exit()
	{
		Player.isControllable = true;
	}
}
