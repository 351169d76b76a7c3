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

        bodyText.key = data.descIndex;
        bodyText.UpdateMessage();

        InitCompletionEvents();

        return true;
    }

    public bool promptActive
    {
        get
        {
            return (manager.contextPrompt.Count == 0 || manager.contextPrompt.Count > 0 && manager.contextPrompt[0] == gameObject);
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
        if (!FileManagement.User2.full.tutorialsDone.Contains(data.nameIndex))
        {
            yield return null;

            while (manager.contextPrompt.Count > 0 && manager.contextPrompt[0] != gameObject)
                yield return null;
            bool noPlayerPatchActive = true;
            TutorialPopup popup = null;
            if (tutorialCollection.HandlePatchUnlock(ModStats.CollectableItems.GetUnlockIndex("guid", data.guid), out var unlock))
            {

                if (unlock.tutorialGUID.Length > 0)
                {
                    popup = TutorialPopup.ActivatePopUp(tutorialCollection.GetAssistData(unlock.tutorialGUID), 0, false);

                    while (popup.IsOpen)
                        yield return null;

                    noPlayerPatchActive = popup.exitButton == null;
                }
                else if (unlock.render)
                {
                    ModStats.CollectableItems.SpawnNewItemTutorial((EndCapsule.ShellType)unlock.type, CollectableItemData.Rarity.Common, CollectableItemData.Source.Event, 0, (item) =>
                    {
                        item.autoAttach = true;
                        item.source = CollectableItemData.Source.Event;
                        item.allowInstantPickup = true;
                        item.TryAttach();

                        activeLockTime = 500;
                    });
                    yield return null;
                    noPlayerPatchActive = false;
                }
            }
            else if (noPlayerPatchActive)
            {
                popup = TutorialPopup.ActivatePopUp(tutorialCollection.GetAssistData(data.guid), 0, false);

                while (popup.IsOpen)
                    yield return null;
            }

#if !EA
            if (!FileManagement.User2.full.tutorialsDone.Contains(data.nameIndex))
                anim.SetTrigger("Appear");

            yield return null;

            while (manager.contextPrompt.Count > 0 && manager.contextPrompt[0] != gameObject)
                yield return null;

            while ((IsEngineOrMenu(SceneManager.GetActiveScene().name) || PauseMenuActive) && Time.timeScale != 0)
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
        if (!FileManagement.User2.full.tutorialsDone.Contains(data.nameIndex))
        {
            anim.SetTrigger("Leave");

            while (anim.transform.localScale != Vector3.zero)
                yield return null;

            manager.contextPrompt.Remove(gameObject);
            tutorialCollection.placedThisFrame--;
            Destroy(gameObject);
        }

        yield break;
    }

    public void InitCompletionEvents()
    {
        if (EndCapsule.ShellTutorialCompleteEvents.Contains(data.nameIndex))
            ShellAltCoreTech.OnAnyShellAbilityUsed += CompleteShellAbilityEvent;

        if (data.nameIndex == "DashTutorial")
            HitEvent.OnTriggerHit += TestPrawnathanKilled;
    }

    public void RemoveCompletionEvents()
    {
        if (EndCapsule.ShellTutorialCompleteEvents.Contains(data.nameIndex))
            ShellAltCoreTech.OnAnyShellAbilityUsed -= CompleteShellAbilityEvent;

        if (data.nameIndex == "DashTutorial")
            HitEvent.OnTriggerHit -= TestPrawnathanKilled;
    }

    public void CompleteShellAbilityEvent(TechHolder.ShellTech tech)
    {
        if (!FileManagement.User2.full.tutorialsDone.Contains(data.nameIndex))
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

        if (data.nameIndex == "MoveTutorial" && EndCapsule.stats.moveStickMoveSpeed > 0)
            return true;

        if (data.nameIndex == "LockTutorial" && EndCapsule.stats.aimStickMoveSpeed > 0)
            return true;

        return false;
    }

    public void TestPrawnathanKilled(HitEvent killEvent)
    {
        if (killEvent.enemy.enemyName == "Prawnathan")
            CompleteEvent();
    }
}
