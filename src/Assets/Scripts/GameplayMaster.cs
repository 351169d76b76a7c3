using UnityEngine;

public class GameplayMaster : MonoBehaviour
{
    public static GameplayMaster instance;
    public float shellRespawnDistance = 10f;

    public void Awake()
    {
        instance = this;
    }

    //Ends the slow motion of a killing blow
    public void StopKill()
    {
        GameManager.instance.EndSlowMo();
    }
}
