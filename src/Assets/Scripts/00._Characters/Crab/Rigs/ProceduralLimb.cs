using NaughtyAttributes;
using RootMotion.FinalIK;
using System.Collections.Generic;
using UnityEngine;

/*
 * Script for final IK automated legs
 */
public class ProceduralLeg : MonoBehaviour {

    public static List<ProceduralLeg> allLegs;

    public bool lerping;
    public bool active;
    public bool stayActiveWhenDead;
    [ReadOnly] public ProceduralLegController controller;

    [HideInInspector] public bool grounded;

    [HideInInspector] public GameObject legTarget;
    [HideInInspector] public LimbIK ik;

    [HideInInspector] public Vector3 contactPoint;
    [HideInInspector] public Vector3 endPos;
    [ReadOnly] public int index;
    public string stepSound;

    public RaycastHit hitInfo;

    static ProceduralLeg() {
        allLegs = new List<ProceduralLeg>();
    }
}
