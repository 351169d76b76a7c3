/*
 * Runs the city elevator cutscene. Awake locks the sitting NPC and, once area 2 is finished,
 * reopens it with its escaped dialogue. The descent coroutine makes the player kinematic and holds
 * the progress reader while layer 0's current animation plays. It then starts the end loop, reads
 * progress and hands physics back; StopLoop ends that loop through its parameter.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BleachedElevatorScene : MonoBehaviour
{
    public bool elevatorMoving;

    public Animator anim;

    public Transform cameraTransform;
    public Transform cameraTransform2;

    public ProgressReaderShortcut progressReader;

    public NPC sittingKonche;

    public void Awake()
    {
        sittingKonche.blockInteraction = true;
        if (ProgressManager.Instance.finishedArea2)
        {
            AudioManager.Postprocessing("Corps Dreams");
            sittingKonche.blockInteraction = false;
            sittingKonche.dialogueIndex = "LookAtCitySummitSeen";
            sittingKonche.pickedUpEvent = "event:/Dialogue/Cryptid_escaped";
            sittingKonche.startFloatingAtEndOfOutAnim = true;
        }
    }

    public void StartLoop()
    {
        AudioManager.PlayOneShot("event:/Environment/Corps2_EndCutsceneLoop");
        AudioManager.UpdateSnapshot(true);
    }

    public void StopLoop()
    {
        AudioManager.SetParameter("Corps2_EndCutsceneLoop", 1);
    }

    public void StartDescent()
    {
        StartCoroutine(ElevatorDescentRoutine());
    }

    public IEnumerator ElevatorDescentRoutine()
    {
        Player.instance.rb.isKinematic = true;
        progressReader.debounce = true;
        // Clears the loop parameter that StopLoop sets to 1, before the loop is started again.
        AudioManager.SetParameter("Corps2_EndCutsceneLoop", 0);
        AudioManager.UpdateSnapshot(false);
        AudioManager.PlayOneShot("event:/Environment/Corps2_ElevatorMove_MelnovelCrib");
        // Each physics step pins the player to cameraTransform until normalized time reaches 1; if
        // it is already at 1, the body never runs.
        while (anim.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f)
        {
            yield return new WaitForFixedUpdate();
            Player.instance.transform.position = cameraTransform.position;
            Player.instance.transform.rotation = cameraTransform.rotation;
            Player.instance.rb.velocity = cameraTransform.position - cameraTransform.position + cameraTransform2.position - cameraTransform2.position;
        }
        AudioManager.PlayOneShot("event:/Environment/Corps2_ElevatorEnd_NiagaraPowerHum");
        StartLoop();
        progressReader.debounce = false;
        progressReader.ReadProgress();
        Player.instance.nest.position.position = new Vector2(0.5f, 0.5f);
        Player.instance.nest.position.anchoredPosition = Vector2.zero;
        // Physics resumes last, after the player and the nest position are reset.
        Player.instance.rb.isKinematic = false;
    }
}
