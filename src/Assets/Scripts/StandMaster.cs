using System.Collections.Generic;
using UnityEngine;

//Keeps the waves out in the world, by the entity that leads them
public class StandMaster : MonoBehaviour
{
    public static StandMaster instance;
    public List<StandEntity> allActiveStandEntities = new List<StandEntity>();

    public void Awake()
    {
        instance = this;
    }

    public void DeactivateStand(Entity lead)
    {
        foreach (StandEntity stand in allActiveStandEntities.FindAll(s => s == null || s.lead == lead))
        {
            allActiveStandEntities.Remove(stand);
            if (stand != null)
                Destroy(stand.gameObject);
        }
    }
}
