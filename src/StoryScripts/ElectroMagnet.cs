/*
 * Tracks objects tagged Magnetic inside its trigger and points their Magnetic component at this
 * magnet. A collider is added on its first stay callback and removed from the list on exit.
 * EndMagnet clears the magnet reference on all tracked colliders and empties the list.
 */
using System.Collections.Generic;
using UnityEngine;

public class ElectroMagnet : MonoBehaviour
{
    public const string magneticString = "Magnetic";
    public float maxForce;
    public Transform magnetForceTarget;
    public List<Collider> colliders;
    public LayerMask magnetLayerMask;
    public bool ignoreCol;
    public const float EXTRACAMERADISTANCE = 16;


    public bool zooping;
    public void Awake()
    {
       
    }
    public void FixedUpdate()
    {
        
    }
    
    public void OnTriggerStay(Collider other)
    {
        if (other.CompareTag(magneticString))
        {
            // Stay fires every physics step, so the Contains check keeps each collider once and
            // sets magnet only the first time.
            if (!colliders.Contains(other))
            {
                colliders.Add(other);
                Magnetic rb = other.GetComponent<Magnetic>();
                
                // Tagged objects must carry a Magnetic component.
                rb.magnet = this;
            }
        }
    }
     public void OnTriggerExit(Collider other)
    {
        if (other.CompareTag(magneticString))
        {
            if (colliders.Contains(other))
            {
                colliders.Remove(other);
            }
        }
    }
    public void EndMagnet()
    {
        foreach(Collider coll in colliders)
        {
            Magnetic rb = coll.GetComponent<Magnetic>();
            rb.magnet = null;
               
        }
        colliders.Clear();
            
    }
}
