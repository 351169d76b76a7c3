using UnityEngine;

//The weapon the player holds now, and the trawl it has thrown out
public class ActiveWeapon : MonoBehaviour
{
    public static ActiveWeapon instance;
    public GameObject activeTrawl;

    public void Awake()
    {
        instance = this;
    }

    public void DestroyActiveTrawl()
    {
        if (activeTrawl != null)
            Destroy(activeTrawl);
        activeTrawl = null;
    }
}
