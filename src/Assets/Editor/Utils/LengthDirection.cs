using UnityEngine;

/// <summary>
/// Reasonably useful math utilities for length and direction calculations in any 2D dimension situation. Inspired by the Unity forums post, "Vector Graphics and Trigonometry [UPDATED]".
/// </summary>
public class LengthDirection : MonoBehaviour
{
	/// <summary>
	/// Prints a debug message through the storm logger.
	/// </summary>
	/// <param name="message">The message to print</param>
	public static void StormPrint( object message )
	{
		storm.print( message );
	}

	/// <summary>
	/// Calculates the X position of a point on a radius at a specified angle.
	/// </summary>
	/// <param name="dist">The length of the radius</param>
	/// <param name="angle">The angle of the radius</param>
	public static float X( float dist, float angle )
	{
		// The angle is in degrees, with 0 along +X and 90 along +Z. Example: X(10, 60) = 5.
		return dist * Mathf.Cos( ( angle ) * Mathf.Deg2Rad ); 
	}
	
	/// <summary>
	/// Calculates the Z position of a point on a radius at a specified angle.
	/// </summary>
	/// <param name="dist">The length of the radius</param>
	/// <param name="angle">The angle of the radius</param>
	public static float Z( float dist, float angle )
	{
		// Pairs with X: Z(10, 90) = 10, so (X, Z) traces a circle of radius dist.
		return dist * Mathf.Sin( ( angle ) * Mathf.Deg2Rad ); 
	}
	
	/// <summary>
	/// Calculates the angle in degrees from one point to another on the XZ plane.
	/// </summary>
	/// <param name="p1">The first point</param>
	/// <param name="p2">The second point</param>
	public static float XZ_Angle( Vector3 p1, Vector3 p2 )
	{
		// The result is in -180..180 on the same convention as X and Z, so X(d, XZ_Angle(p1, p2))
		// points from p1 toward p2.
		return Mathf.Atan2( p2.z - p1.z, p2.x - p1.x ) * Mathf.Rad2Deg; 
	}
	
	/// <summary>
	/// Calculates distance between two points on the XZ plane. The equivalent of the default distance but ignoring the Y axis.
	/// </summary>
	/// <param name="p1">The first point</param>
	/// <param name="p2">The second point</param>
	public static float XZ_Distance( Vector3 p1, Vector3 p2 )
	{
		float x = p2.x - p1.x;
		float z = p2.z - p1.z;

		// Example: (0, 5, 0) to (3, 9, 4) gives 5, because Y is ignored.
		return Mathf.Sqrt( Mathf.Pow( x, 2 ) + Mathf.Pow( z, 2 ) );  
	}
	
	/// <summary>
	/// Sets the magnitude of a vector without changing its direction.
	/// </summary>
	/// <param name="A">The vector to set the magnitude of</param>
	/// <param name="desiredLength">The magnitude to set</param>
	public static Vector3 SetMagnitude( Vector3 A, float desiredLength )
	{
		// A zero vector normalizes to zero, so it stays zero whatever desiredLength is.
		return Vector3.Normalize( A ) * desiredLength;
	}
	
	/// <summary>
	/// Clamps the magnitude of a vector without changing its direction.
	/// </summary>
	/// <param name="A">The vector to clamp</param>
	/// <param name="min">The minimum magnitude</param>
	/// <param name="max">The maximum magnitude</param>
	public static Vector3 ClampMagnitude( Vector3 A, float min, float max )
	{
		// Set minimum
		if( A.magnitude < min )
        {
			// Min is checked before max, so when min exceeds max the result has length min.
			return SetMagnitude( A, min );
        } 

		// Set maximum
		if( A.magnitude > max ) 
		{
			return SetMagnitude( A, max );
		}

		return A;
	}
}
