/*
 * Provides storm.print, which accepts any message and discards it.
 */
using UnityEngine;

public static class storm
{
	public static void print( object message )
	{
	}
}
