using UnityEngine;

// Praya Dubia's arena: its crystal towers fire on the player when the second phase starts
public class FloorArena_PrayaDubia : MonoBehaviour
{
	public ProjectileEntity[] crystalTowers;

	public void ShootCrystalTowers()
	{
		foreach (ProjectileEntity tower in crystalTowers)
			if (tower != null)
				tower.Launch(tower, Player.instance.transform.position - tower.transform.position);
	}
}
