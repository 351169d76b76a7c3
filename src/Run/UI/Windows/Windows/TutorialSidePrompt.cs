using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using FMOD.Studio;
using UnityEngine.SceneManagement;
using NaughtyAttributes;
using FMODUnity;
using RenmeVia;

public partial class TutorialSidePrompt : MonoBehaviour
{
    [ReadOnly, SerializeField]
    public TutorialData data;

    public LocalizedText bodyText;


    [Required]
    public TutorialCollection tutorialCollection;
    public Animator anim;
    public HUDManager manager;
    public float activeLockTime = 0.25f;

    public bool complete;
    public TutorialPopup spawnedPop;
    public bool eventCompleted;

    public void OnEnable()
    {
        StartCoroutine(Appear());
    }

    public bool Init(TutorialData data, HUDManager manager)
    {
        this.data = data;
        this.manager = manager;

        anim = GetComponentInChildren<Animator>();
        bodyText = GetComponentInChildren<LocalizedText>();

        bodyText.key = data.prompt;
        bodyText.UpdateMessage();

        InitCompletionEvents();

        return true;
    }

    public bool promptActive
    {
        get
        {
            return (manager.sidePrompts.Count == 0 || manager.sidePrompts.Count > 0 && manager.sidePrompts[0] == this);
        }
    }

    public void Update()
    {
        if (promptActive)
        {
            activeLockTime -= Time.deltaTime;

            if (!complete && activeLockTime <= 0 && TaskCompleted())
            {
                StartCoroutine(Complete());
            }
        }
    }

    public void DestroySelf()
    {
        StartCoroutine(Complete());
    }

    public IEnumerator Appear()
    {
        yield return null;
        if (!data.completed)
        {

            while (manager.sidePrompts.Count > 0 && manager.sidePrompts[0] != this)
                yield return null;
            bool noPlayerPatchActive = true;
            TutorialPopup popup = null;
            if (data.isSkillOrAdaptation && tutorialCollection.HandlePatchUnlock(InventoryData.GetIndex(data.title), out var unlock))
            {

                if (!data.isOnlySidePrompt)
                {
                    popup = TutorialPopup.ActivatePopUp(data, 0, false, cItemData: unlock);

                    while (popup.windowActive)
                        yield return null;

                    noPlayerPatchActive = popup.exitButton == null;
                }
                else if (unlock.showStopperType != CollectableItemData.ShowStopperType.Never)
                {
                    activeLockTime = 500;
                    yield return null;
                    noPlayerPatchActive = false;
                }
            }
            else if (noPlayerPatchActive && !data.isOnlySidePrompt)
            {
                popup = TutorialPopup.ActivatePopUp(tutorialCollection.GetPopup(data.tutorialType), 0, false);

                while (popup.windowActive)
                    yield return null;
            }

#if !EA
            if (!data.completed)
                anim.SetTrigger("Appear");

            yield return null;

            while (manager.sidePrompts.Count > 0 && manager.sidePrompts[0] != this)
                yield return null;

            while ((Level.instance == null || GUIManager.instance.isPaused) && Time.timeScale != 0)
                yield return null;
#else
            while (Time.timeScale == 0 && MenuWindow.current)
                yield return null;
#endif
        }


    }

    public void OnDestroy()
    {
        RemoveCompletionEvents();
    }

    public IEnumerator Complete()
    {
        complete = true;
        if (!data.completed)
        {
            anim.SetTrigger("Leave");

            while (anim.transform.localScale != Vector3.zero)
                yield return null;

            manager.sidePrompts.Remove(this);
            tutorialCollection.placedThisFrame--;
            Destroy(gameObject);
            data.completed = true;
            CrabFile.TutorialSeen(data.tutorialType.ToString(), true);
        }

        yield break;
    }

    public void InitCompletionEvents()
    {
        if (data.tutorialType == TutorialCollection.Tutorials.ShellAbility)
            EventManager.instance.OnShellAbilityUsed += CompleteShellAbilityEvent;

        if (data.tutorialType == TutorialCollection.Tutorials.KillPrawnathan)
            Enemy.enemyKilledEvent += TestPrawnathanKilled;
    }

    public void RemoveCompletionEvents()
    {
        if (data.tutorialType == TutorialCollection.Tutorials.ShellAbility)
            EventManager.instance.OnShellAbilityUsed -= CompleteShellAbilityEvent;

        if (data.tutorialType == TutorialCollection.Tutorials.KillPrawnathan)
            Enemy.enemyKilledEvent -= TestPrawnathanKilled;
    }

    public void CompleteShellAbilityEvent(TechHolder.ShellTech tech)
    {
        if (!data.completed)
            StartCoroutine(Complete());
    }

    public void CompleteEvent()
    {
        eventCompleted = true;
        RemoveCompletionEvents();
    }

    public bool TaskCompleted()
    {
        if (eventCompleted)
            return true;

        if (data.tutorialType == TutorialCollection.Tutorials.Movement && Player.instance.input.speed > 0)
            return true;

        if (data.tutorialType == TutorialCollection.Tutorials.Camera && Player.instance.input.GetCameraAxis().magnitude > 0)
            return true;

        return false;
    }

    public void TestPrawnathanKilled(HitEvent killEvent)
    {
        if (killEvent.target.label.StartsWith("Prawnathan"))
            CompleteEvent();
    }
}
