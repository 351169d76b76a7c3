/*
 * Holds tuning and motion values for a ball rig: the hips, rotation and lean settings, and
 * position, velocity and acceleration state. No behavior is defined here.
 */
using Cinemachine;
using Rewired;
using UnityEngine;
using UnityEngine.Events;

public class BallRig : MonoBehaviour {
    [HideInInspector] public Character character;
    public Transform hips;

    public float rotationSpeed;

    public float leanAmount;
    public float lerpSpeed;

    public Vector3 hipForwardVector;
    public Vector3 oldPos;

    public Vector3 velocity;
    public Vector3 oldVelocity;
    public Vector3 acceleration;
    public Vector3 lerpedAcceleration;
    public Vector3 startingHipLocalEulerAngles;
}
