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
            TestPlugged(SaveLoadManager.instance.progressDataBoolDict[choice]);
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
       return Player.instance.entity.health.shell.shellType == shellType.type;
    }

    public void StartPluggingAnimation()
    {
        Player.instance.HoldPlayerForRespawn(playerPluggingSpot.position, playerPluggingSpot.rotation);
        StartCoroutine(nameof(InsertShellRoutine));
    }

    public void InsertShell()
    {
        Player.instance.health.ChangeShell(null, absolute: true);
        fakeShell.SetActive(true);
        
        Activate();
    }

    public IEnumerator InsertShellRoutine()
    {
        float progress = 0;
        float duration = 2.5f;
        CinemachineCameraBoard c = Player.instance.cameraBoard;
        
        while (progress < duration)
        {
            progress += Time.deltaTime;

            yield return null;
        }
        InsertShell();
        c.SetMainCamera(cutsceneCameraTransform);

        yield return new WaitForSeconds(cameraWaitTime);

        c.ReturnToNormal();
        Player.instance.ResetHoldTimer();

        SaveLoadManager.instance.progressDataBoolDict[choice].SetValue(1);

        
        yield return null;
    }

    [Button]
    public void TestActivate()
    {
        InsertShell();
    }

    public void PluggedIn()
    {
        pluggedIn = true;
    }

    // for gaining shells needed
    public void TestPlugged(ProgressData data)
    {
        if (data.GetValue() >= 1)
        {
            PluggedIn();
        }


    }

    public void Activate()
    {
        foreach(Unlockable u in GetComponents<Unlockable>())
        {
            u.UnlockThis();
        }
    }
}
