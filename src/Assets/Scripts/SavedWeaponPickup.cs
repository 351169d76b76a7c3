using UnityEngine;

//A weapon that waits here to be picked up
public class SavedWeaponPickup : MonoBehaviour
{
    public GameObject weaponPrefab;
    public GameObject spawnedWeapon;

    public void Start()
    {
        spawnedWeapon = Instantiate(weaponPrefab, transform.position, transform.rotation, transform);
    }
}
