/*
 * Holds only a reference to an animator and defines no behavior.
 */
using Cinemachine;
using FMODUnity;
using UnityEngine;

public class ActivateUpCurrentOnDeath : MonoBehaviour {
    public Animator airVentAnimator;
}
