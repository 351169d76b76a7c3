// The free-look camera's input: each axis is multiplied by its factor (-1 inverts it), set by the options menu.
public static class UnityEnhancedInputFreeLook
{
	public static float invertx = 1f;
	public static float inverty = 1f;
}
