/*
 * A lever that asks the shell spawner to launch when it is interacted with or hit. The lever
 * animation plays either way, and a refused launch also plays the spawner's fail sound and frees
 * its sound positioner. With requireLOS, a hit from the player counts only when the player faces
 * along lightDirection and deals damage. The light beam's path must also not be blocked by a
 * SolidHazards collider.
 */
using FMODUnity;
using UnityEngine;
using Dreamteck;
using Dreamteck.Splines;
using TheWaterfleas;
using System.Linq;
using Unity.Mathematics;
using Steamworks;
using Cinemachine;
using NaughtyAttributes;
using UnityEngine.UI;
using UnityEngine.Rendering.PostProcessing;
using System;

public class ScuttleportShellSpawnerSwitch : InteractableEntity {

    public bool requireLOS = false;

    [SerializeField] public ScuttleportShellSpawner shellSpawner;
    [SerializeField] public Animator animator;
    // With requireLOS: the light beam that must reach the switch, nothing solid in between, and the way the player faced
    public Transform lightBeam;
    public Vector3 lightDirection = Vector3.forward;
    public LayerMask solidMask;
    public Vector3 dir;

    public override void Interact() {

        base.Interact();
        bool canPlay = shellSpawner.CheckIfCanSpawnShell();
        if (canPlay) {
            if (animator != null) {
                animator.speed = 1f;
                animator.Play("PullLever");
            }
        } else {
            if (animator != null) {
                animator.speed = 1f;
                animator.Play( "PullLever" );
            }
            shellSpawner.PlayFailSound();
            shellSpawner.ResetSFXPositioner();
        }
    }

    public override bool ProcessHitEvent(HitEvent e) {
        
        if (requireLOS) {
            Debug.Log($"Processing hit event {e}");

            if (InputController.instance != null)
                dir = InputController.instance.playerDirection;

            // Any source whose exact type is not Player passes. A Player hit needs damage above
            // zero and must face within about 37 degrees of lightDirection, since the dot product
            // must reach 0.8.
            if ((!e.source.GetType().Equals(typeof(Player))) || ((Vector3.Dot(dir.normalized, lightDirection.normalized) >= 0.8f) && (e.damage > 0)))
            {
                if ((lightBeam != null)) {

                    RaycastHit hitInfo;
                    // Casts 30 units from the beam back against lightDirection, ignoring triggers.
                    // Only a hit on the SolidHazards layer blocks the interaction; other solid
                    // hits still let it through.
                    bool didHit = Physics.Raycast(lightBeam.position,
                        -lightDirection, out hitInfo, 30,
                        solidMask.value, QueryTriggerInteraction.Ignore);



                    if (didHit) {
                        Debug.Log($"The raycast from {lightBeam.position} going {-lightDirection} did hit {hitInfo.transform.name}");
                    }

                    if (!didHit || hitInfo.transform.gameObject.layer != LayerMask.NameToLayer("SolidHazards"))
                        Interact();
                    else return false;
                    
                }
            }

            
            // Hits that fail the facing test, or that have no light beam, still return true
            // without interacting.
            return true;
        } else {
            Interact();
            return true;
        }

    }
    
}
