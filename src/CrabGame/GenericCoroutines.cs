/*
 * Started as a coroutine, it waits one frame and then calls method.
 */
using System;
using System.Collections;

public static class GenericCoroutines
{
	public static IEnumerator CallMethodOnNextFrameRoutine(Action method)
	{
		yield return null;
		method();
	}
}
