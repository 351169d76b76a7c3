/*
 * Base type for the appliances the boss plugs into. Each enabled instance is kept in a static list
 * that GetClosestAppliance searches. Subclasses override AttackRoutine, which Voltai.Unplug
 * starts, and the animator stays off until that routine enables it.
 */
using DG.Tweening;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using UnityEngine;
using System;

using Random = UnityEngine.Random;
using NaughtyAttributes;

public class VoltaiAppliance : MonoBehaviour
{
    public static List<VoltaiAppliance> allAppliances = new List<VoltaiAppliance>();

    public Animator anim;

    [Required] public VoltaiPlug plug;
    public Vector3 startingPosLocal;

    public Voltai voltai;

    [BoxGroup("Basic Behavior")] public Vector2 randomActiveTime;
    [BoxGroup("Basic Behavior")][ReadOnly] public bool active;
    public float activeTime;

    public virtual void Awake()
    {
        // Stores the world position, not a local one.
        startingPosLocal = transform.position;
        anim.enabled = false;
    }

    public void OnEnable()
    {
        allAppliances.Add(this);
    }

    public void OnDisable()
    {
        allAppliances.Remove(this);
    }

    public virtual string plugSound { get { return "voltaiToasterPlug"; } }
    public virtual void Plug()
    {
        // Snaps the appliance 0.35 below the boss's pluggedSpot, so voltai must be assigned first.
        transform.position = voltai.pluggedSpot.position - new Vector3(0, 0.35f, 0);

        AudioManager.PlayOneShot(plugSound, transform.position);
    }

    public virtual void Unplug()
    {
    }

    public virtual IEnumerator AttackRoutine(Voltai voltai)
    {
        yield break;
    }

    public static VoltaiAppliance GetClosestAppliance(Vector3 position)
    {
        // Returns null when no appliance is enabled. OrderBy is stable, so on a tie the first
        // registered appliance wins.
        return allAppliances.OrderBy((VoltaiAppliance a) => Vector3.Distance(a.transform.position, position)).FirstOrDefault();
    }
}
