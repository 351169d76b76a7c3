/*
 * Swaps an intact object for its broken pieces when something on a chosen layer hits it. The break
 * also adds screen shake, a pooled particle, a looping sound, and optional spin or outward force
 * on the pieces. The pieces can later be despawned by coroutine. When despawn is set, Update
 * counts elapsed time and drives the DynamicRenderProperties despawn values before it destroys the
 * object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Cinemachine;
using NaughtyAttributes;

public partial class BreakOnImpact : MonoBehaviour {

    public GameObject intactObjectParent;
    public GameObject brokenObjectParent;
    public Rigidbody[] brokenRigidbodies;
    public DynamicRenderProperties[] renderProperties;
    public DynamicRenderProperties[] renderPropertiesToDespawnImmediate;
    public LayerMask layerMask;

    public GameObject pooledParticle;
    public string sfx;
    public float screenshake = 0.2f;

    public bool torqueOnEnable = false;
    public float enableTorque = 5;
    public float enableTorqueVariation = 0.5f;

    public bool explodeOutward = false;
    public Transform explodeTransform;
    public float explodeForce = 20;
    public float explodeRadius = 10;


    public bool despawnPiecesAfterBreak = false;
    [BoxGroup("Despawn Properties")] public bool despawn = false;
    [BoxGroup("Despawn Properties")] public float timeToDestroyGameObject = 15f;
    [BoxGroup("Despawn Properties")] public float despawnTime = 0.1f;
    [BoxGroup("Despawn Properties")] public float timeBeforeDespawn = 10f;
    [BoxGroup("Despawn Properties")] public float timeBeforeDespawnImmediate = 10f;
    [BoxGroup("Despawn Properties")] public bool reverseDespawnFloat;

    /// <summary>
    /// With torqueOnEnable set, enabling gives each piece a random spin of enableTorque plus or
    /// minus enableTorqueVariation, and with explodeOutward also an impulse away from
    /// explodeTransform.
    /// </summary>
    public void OnEnable() {

        if (torqueOnEnable) {

            for (int i = 0; i < brokenRigidbodies.Length; i++) {

                brokenRigidbodies[i].angularVelocity = Random.insideUnitSphere * (enableTorque + Random.Range(-enableTorqueVariation, enableTorqueVariation));
                if (explodeOutward) {
                    brokenRigidbodies[i].AddExplosionForce(explodeForce, explodeTransform.position, explodeRadius, 0, ForceMode.Impulse);
                }

            }

        }

    }

    public void OnCollisionEnter( Collision collision ) {
        // Bit test on the layer mask: a collider on layer 8 matches only when bit 256 is set.
        if ((layerMask.value & 1 << collision.gameObject.layer) > 0) {

            // Colliders that carry a Repairable component never break the object.
            if (collision.gameObject.GetComponent<Repairable>() == null) {
                Break();
            }
        }
        

    }

    public void Break() {

        ObjectBroken.Broken( gameObject );

        intactObjectParent.SetActive( false );
        brokenObjectParent.SetActive( true );

        CameraController.instance.ScreenShake( screenshake );


        if ( pooledParticle != null ) {
            PooledObject.Instantiate( pooledParticle, transform.position, transform.rotation );

        }

        if (sfx != "") {
            AudioManager.StopLoop( sfx, brokenObjectParent.transform );
            AudioManager.StartLoop( sfx, brokenObjectParent.transform );
        }

        if ( despawnPiecesAfterBreak ) {
            StartCoroutine(DespawnPieces());
        }

        // Break repeats the OnEnable spin, so pieces spin even when the component was already
        // enabled before the break.
        if (torqueOnEnable) {

            for (int i = 0; i < brokenRigidbodies.Length; i++) {

                brokenRigidbodies[i].angularVelocity = Random.insideUnitSphere * (enableTorque + Random.Range(-enableTorqueVariation, enableTorqueVariation));
                if (explodeOutward) {
                    brokenRigidbodies[i].AddExplosionForce(explodeForce, explodeTransform.position, explodeRadius, 0, ForceMode.Impulse);
                }

            }

        }

    }
    

    public IEnumerator DespawnPieces() {

        // With the defaults 15 and 0.1, the immediate set is faded to zero after 14.9 seconds.
        // Both the broken parent and this object are destroyed 0.1 seconds later.
        yield return new WaitForSeconds( timeToDestroyGameObject - despawnTime );

        for (int i = 0; i < renderPropertiesToDespawnImmediate.Length; i++) {
            renderPropertiesToDespawnImmediate[i].SetDespawnFloat( 0f );
        }

        yield return new WaitForSeconds( despawnTime );

        

        Destroy(brokenObjectParent);
        Destroy(gameObject);
    }

    // Start is called before the first frame update
    public void Start() {

        CheckStates();

        // An object that starts already broken still despawns its pieces.
        if ( despawnPiecesAfterBreak && brokenObjectParent.activeSelf ) {
            StartCoroutine( DespawnPieces() );
        }
    }

    // Update is called once per frame
    public void Update() {

        // timeElapsed grows by deltaTime each frame, but only while despawn is set.
        if ( despawn ) {



            Debug.Log( timeElapsed );
            timeElapsed += Time.deltaTime;

            // Forward mode: from timeBeforeDespawn minus despawnTime onward, every
            // renderProperties entry is given despawnTime each frame. The object is destroyed once
            // timeBeforeDespawn is reached; with the defaults that is at 9.9 and 10 seconds.
            if ( ( timeElapsed >= timeBeforeDespawn - despawnTime ) && !reverseDespawnFloat ) {


                for ( int i = 0; i < renderProperties.Length; i++ ) {
                    renderProperties[i].SetDespawnFloat( despawnTime );
                }

            }



            if (( timeElapsed >= timeBeforeDespawn ) && ( !reverseDespawnFloat )) {

                Destroy( gameObject );
            }

            // The immediate set is zeroed once timeBeforeDespawnImmediate passes, and only in
            // forward mode.
            if ((timeElapsed >= timeBeforeDespawnImmediate) && (!reverseDespawnFloat)) {

                for (int i = 0; i < renderPropertiesToDespawnImmediate.Length; i++) {
                    renderPropertiesToDespawnImmediate[i].SetDespawnFloat(0f);
                }

            }

            

            // Reverse mode lerps the value down from despawnTime to zero during the first
            // despawnTime seconds. After timeBeforeDespawn it lerps the value back up and destroys
            // the object when the rise ends. Example with despawnTime 0.1 and timeBeforeDespawn
            // 10: at 0.05 s the value is 0.05, at 10.05 s it is 0.05 again, and destruction
            // happens at 10.1 s.
            if ( reverseDespawnFloat ) {

                if ( timeElapsed < despawnTime ) {
                    for ( int i = 0; i < renderProperties.Length; i++ ) {
                        renderProperties[i].SetDespawnFloat( Mathf.Lerp( despawnTime, 0f, timeElapsed / despawnTime ) );
                    }
                }

                if ( timeElapsed > timeBeforeDespawn ) {
                    for ( int i = 0; i < renderProperties.Length; i++ ) {
                        renderProperties[i].SetDespawnFloat( Mathf.Lerp( 0f, despawnTime, ( timeElapsed - timeBeforeDespawn ) / despawnTime ) );
                    }

                    if ( timeElapsed >= timeBeforeDespawn + despawnTime ) {
                        Destroy( gameObject );
                    }

                }


            }

            

        }


    }
}
