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
        sittingKonche.interact.interactable = false;
        if (globalStats.levelProgress[1] >= 1)
        {
            Sound.Postprocessing("Corps Dreams");
            sittingKonche.interact.interactable = true;
            sittingKonche.pickUpID = "LookAtCitySummitSeen";
            sittingKonche.pickedUpEvent = "event:/Dialogue/Cryptid_escaped";
            sittingKonche.startFloatingAtEndOfOutAnim = true;
        }
    }

    public void StartLoop()
    {
        AudioManager.PlayOneShot("event:/Environment/Corps2_EndCutsceneLoop");
        Sound.UpdateSnapshot(true);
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
        MoonSnailShell.me.body.body.isKinematic = true;
        progressReader.debounce = true;
        AudioManager.SetParameter("Corps2_EndCutsceneLoop", 0);
        Sound.UpdateSnapshot(false);
        AudioManager.PlayOneShot("event:/Environment/Corps2_ElevatorMove_MelnovelCrib");
        while (anim.GetCurrentAnimatorStateInfo(0).length > anim.GetCurrentAnimatorStateInfo(0).normalizedTime)
        {
            yield return new WaitForFixedUpdate();
            MoonSnailShell.me.body.transform.position = cameraTransform.position;
            MoonSnailShell.me.body.transform.rotation = cameraTransform.rotation;
            MoonSnailShell.me.body.rb.velocity = cameraTransform.position - cameraTransform.position + cameraTransform2.position - cameraTransform2.position;
        }
        AudioManager.PlayOneShot("event:/Environment/Corps2_ElevatorEnd_NiagaraPowerHum");
        StartLoop();
        progressReader.debounce = false;
        progressReader.ReadProgress();
        MoonSnailShell.me.nest.position.position = new Vector2(0.5f, 0.5f);
        MoonSnailShell.me.nest.position.anchoredPosition = Vector2.zero;
        MoonSnailShell.me.body.body.isKinematic = false;
    }
}
