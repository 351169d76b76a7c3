using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using NaughtyAttributes;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SkillTreeButtonFlag : ButtonFlag, ISelectHandler, IPointerEnterHandler
{
    [OnValueChanged("OnValueChangedEditorCallback"), BoxGroup("Skill Data")]
    public SkillTreeData[] selectedData;
    public RectTransform rect;
    public Image[] purchaseImages;
    public Image icon;
    public Image costicon;
    public GameObject costObject;
    public TextMeshProUGUI cost;
    public GameObject activeObject;
    public GameObject inactiveObject;
    public Color unpurchasedColor;
    public Color purchasedColor;
    public bool closeWindowAfterUnlock;
    public SkillTreeWindow _skillTree;
    public SkillTreeButtonFlag preReq;
    public SkillTreeButtonFlag rootPreReq;
    public TextMeshProUGUI associatedTitle;
    public SkillTreeData lockedData;

    public Transform stick;
    public RectTransform stickChild;
    public float stickLengthMultiplier;
    public float stickPosOffset;

    public Transform stickTarget;
    public RectTransform stickTargetChild;

    public string skillUnlockDialogue;
    public TutorialData skillTutorialData;
    public static bool runningUnlockDialogue;
    public static Queue<TutorialData> queuedTutorials;
    public static bool hasQueuedTutorials;

    public SkillTreeWindow skillTreePanel => this._skillTree;

    public bool purchased
    {
        get { return CrabManager.instance.GetSkill(selectedData); }
    }

    public bool meetsPurchasablePrereqs
    {
        get
        {
            return (preReq == null || preReq.purchased) && (selectedData[0].abilityRequirement == null || CrabManager.instance.GetActiveCrabData().HasAbility(selectedData[0].abilityRequirement));
        }
    }

    public bool meetsPreviewPrerequisites
    {
        get
        {
            return (preReq == null || preReq.purchased || preReq.meetsPurchasablePrereqs) && (selectedData[0].abilityRequirement == null || CrabManager.instance.GetActiveCrabData().HasAbility(selectedData[0].abilityRequirement));
        }
    }

    public override void Awake()
    {
        this.skillTreePanel.buttons.Add(this);
    }

    public override void OnEnable()
    {
        base.OnEnable();
        this.UpdateDisplay();
    }

    public void OnValueChangedEditorCallback()
    {
        this.UpdateDisplay();
    }

    public void UpdateButton(SkillTreeData newData)
    {
        this.skillTreePanel.selectedData = newData;
        this.skillTreePanel.title.localizationKey = newData.title;
        this.skillTreePanel.progression.localizationKey = newData.progressOverview;
        this.skillTreePanel.description.localizationKey = newData.description;
        this.skillTreePanel.costText.localizationKey = newData.cost;
        this.skillTreePanel.image.sprite = newData.icon;
        this.skillTreePanel.costIcon.sprite = newData.costIcon;
    }

    public void DataCheck()
    {

    }

    public void Select()
    {
        this.UpdateButton(this.selectedData[0]);
    }

    public void UpdateDisplay(bool canSpawn = false)
    {
        this.lockedData = null;

        if (preReq)
            this.rootPreReq = this.preReq.rootPreReq != null ? this.preReq.rootPreReq : this.preReq;
        else
            this.rootPreReq = null;

        #region Rect UI

        if (preReq && preReq.activeObject.activeInHierarchy)
        {
            this.rect.pivot = new Vector2(.5f, 0);
            this.rect.sizeDelta = new Vector2(300, Vector2.Distance(this.transform.parent.InverseTransformPoint(this.transform.position), this.transform.parent.InverseTransformPoint(preReq.transform.position)));
            this.stickChild.position = this.preReq.stickTarget.position;
        }
        else
        {
            this.rect.pivot = new Vector2(.5f, .5f);
            this.rect.sizeDelta = new Vector2(300, 300);
            this.stick.position = this.transform.position;
        }


        #endregion

        /* Purchased but Null Return */
        if (this.purchased && !canSpawn)
        {
            for (int i = selectedData.Length - 1; i >= 0; i--)
            {
                if (CrabManager.instance.GetSkill(selectedData[i]))
                {
                    this.UpdateButton(selectedData[i]);
                    this._skillTree._transitioning = true;
                    if(i - 1 >= 0)
                        this.lockedData = selectedData[i-1];
                    break;
                }
            }
        }

        #region Visual Update

        /*Path between skills, shadow visual from skill path*/
        if (this.meetsPreviewPrerequisites || this.purchased)
        {
            if (this.stickTarget.gameObject.activeSelf == false)
            {
                this.stickTarget.gameObject.SetActive(true);
                this.stickTargetChild.localPosition = Vector3.one;
            }
            this.stickTargetChild.DOLocalMove(Vector3.zero, .1f).SetDelay(.6f);
        }
        else
        {
            this.stickTargetChild.DOLocalMove(Vector3.one, .1f);
        }

        /*Activate appropriate effects*/
        if (this.meetsPurchasablePrereqs || CrabManager.instance.GetSkill(selectedData))
        {
            if (!this.activeObject.activeSelf)
            {
                if (this.selectedData[0].tutorials != null && this.selectedData[0].tutorials.Count > 0)
                {
                    this.skillTutorialData = this.selectedData[0].tutorials[0];
                    this.skillTutorialData.triggered = false;
                }

                if (EventSystem.current)
                {
                    EventSystem.current.SetSelectedGameObject(this.gameObject);
                }

                this.activeObject.SetActive(true);
                this.inactiveObject.SetActive(false);
                this.UpdateStick();
            }
        }
        else
        {
            this.activeObject.SetActive(false);
            this.inactiveObject.SetActive(true);
        }

        #endregion

        #region Loop Actions

        if (this.skillUnlockDialogue != String.Empty)
        {
            if (!TrackedSkillTreeCategory.dialogTracked.Contains(this.skillUnlockDialogue) && DialogueLibrary.instance.TryGetDialogue(this.skillUnlockDialogue, out ConversableDialogue dialogue, out _))
            {
                ConversableCharacter.dialogueQueue.Clear();
                if (dialogue.addToSkillTree && !SkillTreeWindow.hasUnlockDialogBeenAdded)
                {
                    dialogue.overrideNonTalkingPlayer = Player.instance.transform;
                    Fishbowlable.AddFishbowlMember(this.gameObject, dialogue);
                    SkillTreeWindow.hasUnlockDialogBeenAdded = true;
                }

                if (control) ChatterManager.instance.StartConversation(dialogue);
                //Immediately we play we say this dialogue is tracked
                TrackedSkillTreeCategory.dialogTracked.Add(this.skillUnlockDialogue);
                //Now it's turned to null so we are sure that we don't come back from the dialogue and play again.
                this.skillUnlockDialogue = string.Empty;
            }
        }
        else if (this.skillTutorialData && !this.skillTutorialData.triggered && (!this.preReq || this.preReq.purchased))
        {
            if (ChatterManager.instance.isChattering)
            {
                this.StartCoroutine(PlayQueuedTutorialsRoutine());
                hasQueuedTutorials = true;
                if (queuedTutorials == null)
                    queuedTutorials = new Queue<TutorialData>();
                    
                queuedTutorials.Enqueue(this.skillTutorialData);
                Debug.Log("Queued tutorials");
            }
            else
            {
                ChatterManager.instance.StartCoroutine(ChatterManager.PlayPopupCollection(ChatterManager.instance.talkingPlayer, this.skillTutorialData.popups.ToArray()));
                this.skillTutorialData.triggered = true;
                this.skillUnlockDialogue = String.Empty;
                hasQueuedTutorials = false;
                if (queuedTutorials != null)queuedTutorials.Clear();;
            }
        }

        #endregion
    }

    public void UpdateStick()
    {
        if (!this.preReq)
        {
            this.stick.position = this.transform.position;
            return;
        }

        if (this.purchased)
        {
            this.stick.position = this.transform.position;
            this.stickChild.position = this.preReq.stickTarget.position;
            this.stickTarget.position = this.stick.position;
        }
        else if (this.preReq && this.meetsPurchasablePrereqs)
        {
            this.stick.position = this.transform.position;
            this.stickChild.position = this.preReq.stickTarget.position;
            this.preReq.stickTarget.position = this.stick.position;
            this.stickTarget.position = this.stickChild.position;
        }
        else
        {
            this.stick.position = this.transform.position;
            this.stickChild.position = this.preReq.stickTarget.position;
            this.stickTarget.position = this.stickChild.position + ((this.stickChild.position - this.stick.position) * this.GetStickDistanceOffset());
        }
    }

    public float GetStickDistanceOffset()
    {
        float distance = Vector3.Distance(this.stickChild.position, this.stick.position);
        float sizeAmt = distance * this.stickLengthMultiplier;

        return sizeAmt - (1 + (1f / stickPosOffset));
    }

    public override void OnClick()
    {
        if (control) FMODUnity.RuntimeManager.PlayOneShot(clickSound, this.transform.position);
        bool prev = this.purchased;
        if (!CrabManager.instance.GetSkill(this.selectedData))
        {
            if (this.buttonLock) return;
            else
            {
                int walkerType = -1;
                switch (this.selectedData[0].skillLine)
                {
                    case SkillTreeData.SkillLine.MIND:
                        walkerType = 0;
                        break;
                    case SkillTreeData.SkillLine.HEART:
                        walkerType = 1;
                        break;
                    case SkillTreeData.SkillLine.MOVE:
                        walkerType = 2;
                        break;
                }

                if (walkerType > -1)
                    CrabManager.instance.PlayAnimation("Lvl" + (walkerType + 1) + "Up");
            }
            if (this.control) CrabManager.instance.UnlockSkill(this.selectedData);
            TrackedSkillTreeCategory.updateCount +=1;
            Debug.Log("------------SKILL TREE STATUS-------------\n" + SkillTreeWindow.GetRandomUnlockPhrase());
        }
        if (this.selectedData[0].skillTitle != String.Empty && !prev)
            Journal.Add(this.selectedData[0].skillTitle);
        if (this.activeObject.activeSelf && this.closeWindowAfterUnlock)
            this.skillTreePanel.Close();

        this.activeObject.SetActive(false);
        this.inactiveObject.SetActive(true);
        GameObject[] buttons = GameObject.FindGameObjectsWithTag("WebButton");
        foreach (GameObject button in buttons) button.GetComponent<SkillTreeButtonFlag>().UpdateDisplay();
    }

    public IEnumerator PlayQueuedTutorialsRoutine()
    {
        while (ChatterManager.instance.isChattering)
        {
            yield return null;
        }

        ChatterManager.instance.StartCoroutine(ChatterManager.PlayPopupCollection(ChatterManager.instance.talkingPlayer, this.skillTutorialData.popups.ToArray()));
        this.skillTutorialData.triggered = true;
        this.skillUnlockDialogue = String.Empty;
        
        hasQueuedTutorials = false;
        
        if (queuedTutorials != null) queuedTutorials.Clear(); 
    }
    
    public IEnumerator PostUpgradeDialogueRoutine()
    {
        if (this.skillTutorialData && this.skillTutorialData.triggered && this.skillTutorialData.popups.Count >= 3)
        {
            yield return null;
            while (TutorialPopup.activePanelCount != 0 || ChatterManager.instance.isChattering || UIManager.MenuActive())
                yield return null;
            //Wait some amount of time
            yield return new WaitForSecondsRealtime(SkillTreeData.GetTimeOffsetAfterSkillMessage());
            //See if the title contains new in it.
            if (this.selectedData[0].skillTitle.Contains("New"))
            {
                //Get the localized text
                TutorialPopup popup = ChatterManager.instance.CreatePopup();
                popup.canDisappear = false;
                popup.movie.alpha = 1;
                popup.onCompleteMessage.AppendLine(this.selectedData[0].skillTitle.ToLocalized());
                yield return new WaitForSecondsRealtime(6f);
                popup.FadeAway();
            }
        }
    }

    public void PostUpgradeDialogue()
    {
        this.StartCoroutine(this.PostUpgradeDialogueRoutine());
    }

}
