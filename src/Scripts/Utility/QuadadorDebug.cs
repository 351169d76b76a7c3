/*
 * Logs messages in orange italics with Unity rich text, and the second overload links the log
 * entry to a GameObject.
 */
using UnityEngine;

public static class quadador
{
	public static void print( object message )
	{
		Debug.Log( $"<color=orange><i>{message}</i></color>" );
	}

	public static void print( object message, GameObject target )
	{
		Debug.Log( $"<color=orange><i>{message}</i></color>", target );
	}
}
