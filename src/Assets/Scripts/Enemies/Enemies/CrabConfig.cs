using UnityEngine;

//Per-crab tuning: scales the speed and the damage of what the crab sends out
[CreateAssetMenu(menuName = "Crab Config")]
public class CrabConfig : ScriptableObject
{
	public float moveSpeedModifier = 1f;
	public float damageOutMultiplier = 1f;
}
