/*
 * A socket that takes one specific shell from the player. Interacting while wearing a shell whose
 * stats equal shellType holds the player at playerPluggingSpot and starts InsertShellRoutine.
 * After 2.5 seconds the routine removes the player's shell, shows the fake shell and runs
 * SetProgress on every ProgressSetterBase on this object. It then plays a camera cutscene, frees
 * input and saves the progress choice. On enable, an already unlocked choice marks the deposit as
 * plugged in, which makes it non-interactable.
 */
using System.Collections;
using NaughtyAttributes;
using UnityEngine;

public class ShellDeposit : InteractableEntity
{
    [BoxGroup("Set Up")]
    public GameObject fakeShell;
    [BoxGroup("Set Up")]
    public ShellStats shellType;
    [ReadOnly]
    public bool pluggedIn;
    public Animator anim;
    [BoxGroup("Set Up")]
    public ProgressReaderBase.ChoiceEnum choice;

    public Transform playerPluggingSpot;

    public Transform cutsceneCameraTransform;
    public float cameraWaitTime;

    public override bool interactable { get => !pluggedIn && CheckPlayerShell(); }
    
    public override void OnEnable()
    {
        base.OnEnable();

        if (Application.isPlaying)
        {
            // The check runs only in play mode, so edit-mode enabling never touches the save data.
            TestPlugged(SaveDataMgr.data);
        }
    }

    public override void OnDisable()
    {
        base.OnDisable();
    }

    public override void Interact()
    {
        if(CheckPlayerShell() && !pluggedIn)
        {
            StartPluggingAnimation();
        }

    }

    public bool CheckPlayerShell()
    {
       // The check is false while the player has no shell, so once InsertShell takes the shell the
       // deposit cannot be used again.
       return Player.instance.shell != null && Player.instance.shell.SHELLSTATS == shellType;
    }

    public void StartPluggingAnimation()
    {
        Player.instance.HoldPlayerForRespawn(playerPluggingSpot.position, playerPluggingSpot.rotation);
        StartCoroutine(nameof(InsertShellRoutine));
    }

    public void InsertShell()
    {
        Player.instance.TakeShell(null);
        fakeShell.SetActive(true);
        
        Activate();
    }

    public IEnumerator InsertShellRoutine()
    {
        float progress = 0;
        float duration = 2.5f;
        CameraController c = CameraController.instance;
        
        // The loop adds scaled frame time until it reaches 2.5 seconds. At 60 frames per second
        // that is about 150 frames.
        while (progress < duration)
        {
            progress += Time.deltaTime;

            yield return null;
        }
        InsertShell();
        // The cutscene starts only after the shell is inserted, so the fake shell is already
        // visible when the camera cuts to it.
        c.AddCutscene(cutsceneCameraTransform, cameraWaitTime, 0f, 0f, false, null);

        yield return new WaitForSeconds(cameraWaitTime);

        c.CutsceneComplete(true, 0f);
        Player.instance.SetInputLock(false);

        // The progress is saved last, after the cutscene has finished and input is unlocked.
        SaveDataMgr.SetProgress(ProgressReaderBase.ParseChoice(choice), true);

        
        yield return null;
    }

    [Button]
    public void TestActivate()
    {
        // Inserts the shell directly, with no player hold, wait, cutscene or saved progress.
        InsertShell();
    }

    public void PluggedIn()
    {
        pluggedIn = true;
    }

    // for gaining shells needed
    public void TestPlugged(ProgressData data)
    {
        // ParseChoice maps the serialized choice to the key used to index the progress data.
        if (data[ProgressReaderBase.ParseChoice(choice)].unlocked)
        {
            PluggedIn();
        }


    }

    public void Activate()
    {
        foreach(ProgressSetterBase u in GetComponents<ProgressSetterBase>())
        {
            u.SetProgress();
        }
    }
}
