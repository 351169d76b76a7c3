public partial class GUIManager
{
	public int tempFreezes;

	public void PushTempFreeze()
	{
		tempFreezes++;
		eventSystem.sendNavigationEvents = false;
	}

	public void PopTempFreeze()
	{
		// Navigation resumes only after every push is popped, and surplus pops clamp at zero.
		tempFreezes = UnityEngine.Mathf.Max(0, tempFreezes - 1);
		eventSystem.sendNavigationEvents = tempFreezes == 0;
	}
}
