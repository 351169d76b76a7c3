using UnityEngine;

// The adaptation eggs of the skill trees, for Topoda's totals and refunds
public class PossibleEggTypes : MonoBehaviour
{
	public static PossibleEggTypes instance;

	public EggData[] possibleControlledEggs, possibleNormalEggs, possiblePassiveEggs;

	public void Awake()
	{
		instance = this;
	}
}
