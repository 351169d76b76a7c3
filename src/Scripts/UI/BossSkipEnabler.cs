/*
 * Turns on the HUD's boss skip flag when a collider on the Player layer enters this trigger.
 */
using UnityEngine;
using NaughtyAttributes;


public class BossSkipEnabler : MonoBehaviour
{

    public void OnTriggerEnter(Collider other) {

        if (other.gameObject.layer == LayerMask.NameToLayer("Player")) {

            HUDManager.enableBossSkip = true;


        }

    }

}
