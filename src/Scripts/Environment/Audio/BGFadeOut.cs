/*
 * Sets a named parameter on the music instance to 1 while an object tagged Player is inside this
 * trigger, and back to 0 when it leaves.
 */
using FMODUnity;
using UnityEngine;
using NaughtyAttributes;
using Dreamteck;
using Dreamteck.Splines;

public class BGFadeOut : MonoBehaviour {

    public string parameter;
    public bool isPlayerIn;

    public void OnTriggerEnter( Collider other ) {
        if ( other.tag == "Player" ) {
            isPlayerIn = true;
            FadeMusicOut();
        }
    }

    public void OnTriggerExit(Collider other) {
        if (other.tag == "Player") {
            isPlayerIn = false;
            FadeMusicIn();
        }
    }

    public void FadeMusicOut() {

        AudioManager.musicInstance.setParameterByName(parameter, 1.0f);

    }

    public void FadeMusicIn() {

        AudioManager.musicInstance.setParameterByName(parameter, 0.0f);
    }

}
