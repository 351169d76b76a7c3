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

        AudioController.instance.musicEmitter.SetParameter(parameter, 1.0f);

    }

    public void FadeMusicIn() {

        AudioController.instance.musicEmitter.SetParameter(parameter, 0.0f);
    }

}
