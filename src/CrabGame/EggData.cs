using UnityEngine;

// One adaptation egg Topoda sells: its price, and whether it was bought (heritage eggs are inherited, not bought)
[CreateAssetMenu(menuName = "Game Data/Egg")]
public class EggData : ScriptableObject
{
	public bool heritageMode;
	public int price;
	public bool costPurchased;
}
