/*
 * Plays a sound emitter on collisions with enough relative speed, at most once per
 * minimumRepeatTime seconds; repeatTime counts that gap down in Update.
 */
using FMODUnity;
using UnityEngine;
using NaughtyAttributes;

public class CollisionEnterOneShot : MonoBehaviour {

    public StudioEventEmitter collisionEmitter;

    public float minimumCollisionVelocity;
    public float minimumRepeatTime;
    public float repeatTime;

    public void OnCollisionEnter( Collision coll ) {
        if (repeatTime <= 0 && coll.relativeVelocity.magnitude >= minimumCollisionVelocity ) {
            collisionEmitter.Play();
            repeatTime = minimumRepeatTime;
        }
    }

    void Update() {
        if (repeatTime > 0) repeatTime -= Time.deltaTime;
    }
}
