using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class DisableOnDistance: MonoBehaviour
{

    public bool lineOfSightRequired;

    public static List<DisableOnDistance.DoD> disableList = new List<DisableOnDistance.DoD>();

    public float localDisableOnDistance = 0;
    public static float defaultDistance = 50;

    public DoD data;

    public struct DoD
    {
        public GameObject obj;
        public bool requireLoS;
        public float distanceForOn;

        public DoD(GameObject obj, bool requireLoS, float distanceForOn)
        {
            this.obj = obj;
            this.requireLoS = requireLoS;
            this.distanceForOn = distanceForOn;
        }
    }

    public void Awake()
    {
        StartCoroutine(DelayInitializeDisable());   
    }


    [Obfuscation(Exclude = true)]
    public void Init()
    {
        if(this != null)  
        {
            data = new DoD(this.gameObject, lineOfSightRequired, localDisableOnDistance);
            disableList.Add(data);
        }

    }

    public void OnDestroy()
    {
        disableList.Remove(data);   
    }

    public void FixedUpdate()
    {


    }

    IEnumerator DelayInitializeDisable()
    {
        yield return new WaitForSeconds(1f);
        Init();

        yield break;
    }
}
