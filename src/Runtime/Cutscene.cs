using UnityEngine;

public partial class Cutscene
{
	// Plays a cutscene on its own object; the coroutine ends with it.
	public static Coroutine Play(CutsceneContent content)
	{
		return content.StartCoroutine(content.Play());
	}
}
