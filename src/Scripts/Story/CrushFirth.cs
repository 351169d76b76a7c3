/*
 * Animates a crush within a cutscene. StartAnimation makes the grandparent CutsceneContent blend
 * its camera on start, then triggers the animator. Crush moves the particles to the firth's
 * position, plays them and plays a one-shot sound.
 */
using UnityEngine;

public class CrushFirth : MonoBehaviour
{
    public ParticleSystem particle;
    public GameObject firth;
    public Animator anim;

    public void StartAnimation()
    {
        CutsceneContent cc = transform.parent.parent.GetComponent<CutsceneContent>();

        cc.setCameraOnStart = true;
        cc.lerpOnStart = true;

        Animate();
    }

    public void Animate()
    {
        anim.SetTrigger("Play");
    }

    public void Crush()
    {
        particle.transform.position = firth.transform.position;
        FMODUnity.RuntimeManager.PlayOneShot("event:/4_Maggots_(SFX, Music, Miasma, Rotties)/Combat/Finishers/Glyphid_Impact/finisher_glyphid_impact");
        particle.Play();
    }
}
