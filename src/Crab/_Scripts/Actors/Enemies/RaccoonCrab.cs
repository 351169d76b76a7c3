using UnityEngine;

public class RaccoonCrab : Crab
{
	// Fran, the raccoon crab of the scene, if there is one
	public static RaccoonCrab GetFranInScene()
	{
		return FindObjectOfType<RaccoonCrab>();
	}
}
