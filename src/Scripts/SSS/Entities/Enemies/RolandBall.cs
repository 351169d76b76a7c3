using System;
using UnityEngine;
using UnityEngine.Events;

// Roland curled up: the roll steers his agent, the bounce reports what he rolls into
[Serializable]
public class RolandBall
{
    public RolandBallRoll roll;
    public RolandBallBounce bounce;

    // Ends the ball form: the roll stops and forgets its bump listeners
    public void Unroll()
    {
        roll.ResetForces();
        roll.enabled = false;
        bounce.OnBumped.RemoveAllListeners();
    }
}

public class RolandBallRoll : MonoBehaviour
{
    public Roland roland;
    public GameObject shinyModel;
    public Vector3 ballUpAxis = Vector3.up;
    public Quaternion ballRotation = Quaternion.identity;
    // Offset of the roll sounds against the ball animation
    public float ballAnimSync;

    public void ResetForces()
    {
        roland.agent.velocity = Vector3.zero;
        enabled = true;
    }

    public void Roll(Vector3 force)
    {
        roland.agent.velocity += force;
        roland.agent.speed = roland.agent.velocity.magnitude;
        if (force != Vector3.zero)
            ballRotation = Quaternion.LookRotation(force, ballUpAxis);
    }

    // Keeps the roll's speed, turned where the ball faces
    public void FixedUpdate()
    {
        if (roland.activeAIState != roland.rollState)
            return;
        Vector3 forward = ballRotation * Vector3.forward;
        roland.agent.velocity = forward * roland.agent.velocity.magnitude;
        transform.rotation = Quaternion.LookRotation(forward, ballUpAxis);
    }
}

public class RolandBallBounce : MonoBehaviour
{
    public float forceScale;
    public UnityEvent OnBumped = new UnityEvent();
    Collider[] ignored;

    public Collider[] entityToIgnoreCollisionsWith
    {
        get
        {
            return ignored;
        }
        set
        {
            ignored = value;
            foreach (Collider own in GetComponentsInChildren<Collider>())
                foreach (Collider other in value)
                    Physics.IgnoreCollision(own, other);
        }
    }

    public void OnCollisionEnter(Collision coll)
    {
        forceScale = coll.relativeVelocity.magnitude;
        OnBumped.Invoke();
    }
}

[Serializable]
public class RolandVFX
{
    public GameObject ballVFX, enrage, bounceVFX;
}

[Serializable]
public class RolandSounds
{
    public AudioClip mrrousDashGrunt;
}

// The nodes of the path drawn for Roland in the editor; not deletable while he rolls
public class EditorSplineNodes : MonoBehaviour
{
    public bool deletable = true;
}
