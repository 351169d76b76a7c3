/*
 * One second after Awake, the object is registered in a list shared by every instance, together
 * with its line-of-sight flag and local distance. It is dropped from that list again when
 * destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class DisableOnDistance: MonoBehaviour
{

    public bool lineOfSightRequired;

    public static List<DisableOnDistance.Entry> disableList = new List<DisableOnDistance.Entry>();

    public float localDisableOnDistance = 0;
    public static float defaultDistance = 50;

    public Entry data;

    public struct Entry
    {
        public GameObject obj;
        public bool requireLoS;
        public float distanceForOn;

        public Entry(GameObject obj, bool requireLoS, float distanceForOn)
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
        // Unity reports a destroyed component as null here, so an object that is gone before this
        // runs is not added.
        if(this != null)  
        {
            data = new Entry(this.gameObject, lineOfSightRequired, localDisableOnDistance);
            disableList.Add(data);
        }

    }

    public void OnDestroy()
    {
        // Entry is a struct, so Remove finds the stored copy by comparing its field values.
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
