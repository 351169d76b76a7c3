/*
 * mode removes the frame-rate cap by setting targetFrameRate to -1, the platform default; print
 * does nothing.
 */
using UnityEngine;

public static class nick
{
	public static void mode()
	{
		Application.targetFrameRate = -1;
		return;
	}

	public static void print( object message )
	{
	}
}
