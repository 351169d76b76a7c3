/*
 * Periodically jolts a rigidbody with a downward force and a random torque about a lowered centre
 * of mass.
 */
using System;
using Unity.Collections;
using UnityEngine;
using UnityEngine.Serialization;
using Random = UnityEngine.Random;

public class RandomlyJostlePlatform : MonoBehaviour
{
    public Rigidbody rb;
    public float torqueForce;
    public float downForce;
    public float interval;
    public float timer;

    public void Awake()
    {
        if (rb == null) rb = GetComponentInChildren<Rigidbody>();

        // centerOfMass is in local space, so this puts it 5 units below the body's origin.
        rb.centerOfMass = new Vector3(0, -5, 0);
    }

    public void Update()
    {
        timer += Time.deltaTime;

        if (timer >= interval) {
            Jostle(5000f);
            // Resetting to 0 drops any time past interval; an interval of 0 or less fires every
            // frame.
            timer = 0f;
        }
    }

    public void Jostle(float tF)
    {
        rb.AddForce(Vector3.down * (Time.deltaTime * downForce));
        rb.AddTorque(RandomV3() * tF, ForceMode.Acceleration);
    }

    public Vector3 RandomV3()
    {
        // Random.value lies in [0, 1], so no axis of the torque is ever negative.
        return new Vector3(Random.value, Random.value, Random.value);
    }
}
