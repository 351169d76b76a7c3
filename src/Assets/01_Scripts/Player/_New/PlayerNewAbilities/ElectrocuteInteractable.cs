using System.Collections;
using System.Collections.Generic;
using FMODUnity;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Events;

public class EelectrocuteInteractable : SaveStateInteractableEntity
{
    public static List<EelectrocuteInteractable> allEelectrocutables = new List<EelectrocuteInteractable>();
    public Animator electroCrabAnim;

    public string clawString;

    [BoxGroup("Cutscene")] public string playDialogueOnLesserElectrocute;

    public EelectrocuteInteractable buddyInteractable;

    public bool electrocuted;
    public bool permanentlyElectrocuted;
    public UnityEvent eventOnInteract;

    public override void OnEnable()
    {
        base.OnEnable();
        allEelectrocutables.Add(this);
    }

    public override void OnDisable()
    {
        allEelectrocutables.Remove(this);
        base.OnDisable();
    }

    public void TestShellAbility(TechHolder.ShellTech shellTech)
    {

    }

    public override bool ProcessHitEvent(HitEvent e)
    {
        return base.ProcessHitEvent(e);
    }

    public override bool interactable
    {
        get
        {
            return base.interactable && !electrocuted && !permanentlyElectrocuted && PlayerWeaponManager.i.whip.eelectrocuteReady.value;
        }
    }

    public void FakeInteract()
    {
        print("fakeinteract");
        PlayerWeaponManager.i.whip.Eelectrocute();

        electrocuted = true;
    }

    public override void Interact()
    {
        AudioManager.PlayOneShot(FMODEvents.instance.eelgleamHit, transform.position);
        StartCoroutine(ActivateEvent());
        StartCoroutine(Player.instance.max.AnimPatrick.PatrickPickupRoutine(clawString));

        eventOnInteract.Invoke();
    }

    public override void Activate()
    {
        base.Activate();

        electroCrabAnim.SetBool("electrocuted", true);

        if (Entities.AllHaveTag(Entity.GameProgressTags.Electrocuted_ShellingPointE, Entity.GameProgressTags.Electrocuted_ShellingPointY, Entity.GameProgressTags.Electrocuted_ShellingPointA))
        {
            if (Player.instance.progressTracker.AlreadyHasTag(Entity.GameProgressTags.Talked_Roammare) || Player.instance.progressTracker.AlreadyHasTag(Entity.GameProgressTags.Talked_Orange) || Player.instance.progressTracker.AlreadyHasTag(Entity.GameProgressTags.Talked_Green) || Player.instance.progressTracker.AlreadyHasTag(Entity.GameProgressTags.Talked_Sandwich))
            {
                if (!Player.instance.progressTracker.AlreadyHasTag(Entity.GameProgressTags.ToldPlayerAboutShelling))
                {
                    Player.instance.progressTracker.AddGameProgressTag(Entity.GameProgressTags.ToldPlayerAboutShelling);
                    StartCoroutine(Player.instance.max.PlayBadEndingDialogueRoutine());
                }
            }
        }

        if (gameObject.activeInHierarchy && electrocuted)
        {
            StartCoroutine(ActivateEvent());
            if(clawString != "")
                StartCoroutine(Player.instance.max.AnimPatrick.PatrickPickupRoutine(clawString));
        }
    }

    public IEnumerator ActivateEvent()
    {
        yield return 0;
        yield return 0;
        electroCrabAnim.SetBool("electrocuted", true);

    }

    public void CheckActive(ProgressData progressData)
    {
#if UNITY_EDITOR
        if (progressData.electrocutedInteractables.Contains(transform.root.gameObject.scene.name + "/" + id))
        {
            FakeInteract();
        }
#endif
    }

    public void Deactivate()
    {
        electroCrabAnim.SetBool("electrocuted", false);
    }
}
