/*
 * One node of a skill tree window. selectedData lists the skills the node unlocks in turn;
 * nextData is the first one not yet unlocked, and the node counts as purchased once none is left.
 * A node is purchasable when its prerequisite node is purchased and the first skill's ability
 * requirement is unlocked. It is previewable also when its prerequisite is itself purchasable.
 * UpdateDisplay lays out the stick to the prerequisite, toggles the active and inactive visuals,
 * colours the cost, and may start an unlock dialogue or tutorial popups. OnClick buys the next
 * skill and refreshes every node tagged WebButton.
 */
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
    /// <summary>
    /// Checked in OnClick: the window closes after a click only while this node's active visuals
    /// are showing.
    /// </summary>
    public bool closeWindowAfterUnlock;
    public SkillTreeWindow _skillTree;
    public SkillTreeButtonFlag preReq;
    /// <summary>
    /// The top of the prerequisite chain, copied from the prerequisite's own root in UpdateDisplay,
    /// so that node's root must already be current; null when there is no prerequisite.
    /// </summary>
    public SkillTreeButtonFlag rootPreReq;
    public TextMeshProUGUI associatedTitle;
    /// <summary>
    /// Cleared on each UpdateDisplay; for a purchased node it is set to the skill just before the
    /// last learned one.
    /// </summary>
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
    /// <summary>
    /// Static and shared by all nodes. Created on first need when a tutorial must wait for
    /// dialogue, and cleared once queued popups start.
    /// </summary>
    public static Queue<TutorialData> queuedTutorials;
    public static bool hasQueuedTutorials;

    public SkillTreeWindow skillTreePanel => this._skillTree;
    // Set by the window while the tree's skills can be refunded
    public bool refundMode;

    // The first of the button's skills not learned yet (null once all are)
    public SkillTreeData nextData { get { return Array.Find(selectedData, d => !d.skill.IsUnlocked()); } }

    public bool purchased
    {
        get { return this.nextData == null; }
    }

    public bool meetsPurchasablePrereqs
    {
        get
        {
            // Only the first skill's ability requirement is checked, for every skill the node
            // holds.
            return (preReq == null || preReq.purchased) && (selectedData[0].abilityRequirement == null || selectedData[0].abilityRequirement.skill.IsUnlocked());
        }
    }

    public bool meetsPreviewPrerequisites
    {
        get
        {
            return (preReq == null || preReq.purchased || preReq.meetsPurchasablePrereqs) && (selectedData[0].abilityRequirement == null || selectedData[0].abilityRequirement.skill.IsUnlocked());
        }
    }

    public override void Awake()
    {
        // Registers this node with its window; the Contains check keeps repeated Awake calls from
        // adding it twice.
        if (!this.skillTreePanel.buttons.Contains(this)) this.skillTreePanel.buttons.Add(this);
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

    /// <summary>
    /// Pushes one skill's title, description, umami cost and image into the window and shows the
    /// player's current points on its counter. Refresh applies the thumbnail changes.
    /// </summary>
    public void UpdateButton(SkillTreeData newData)
    {
        this.skillTreePanel.selectedData = newData;
        this.skillTreePanel.thumbnail.titleText = newData.displayTitle.Localized();
        this.skillTreePanel.counter.SetToAmount(StatManager.instance.statNeymPoints);
        this.skillTreePanel.thumbnail.descriptionText = newData.buttonLabel.Localized();
        this.skillTreePanel.cost.Initialize(CostIcon.CostType.umami, newData.cost);
        this.skillTreePanel.thumbnail.sprite = newData.displayImage;
        this.skillTreePanel.thumbnail.Refresh();
    }

    public void DataCheck()
    {

    }

    public void Select()
    {
        // Selection always previews the node's first skill, whatever has been learned.
        this.UpdateButton(this.selectedData[0]);
    }

    /// <summary>
    /// With canSpawn true, a purchased node does not push its last learned skill into the window.
    /// </summary>
    public void UpdateDisplay(bool canSpawn = false)
    {
        this.lockedData = null;

        if (preReq)
            this.rootPreReq = this.preReq.rootPreReq != null ? this.preReq.rootPreReq : this.preReq;
        else
            this.rootPreReq = null;

        #region Rect UI

        // With an active prerequisite, the rect pivots at its bottom and its height becomes the
        // distance between the two nodes in parent space: nodes 400 units apart give a 300×400
        // rect.
        if (preReq && preReq.activeObject.activeInHierarchy)
        {
            this.rect.pivot = new Vector2(.5f, 0);
            this.rect.sizeDelta = new Vector2(300, Vector2.Distance(this.transform.parent.InverseTransformPoint(this.transform.position), this.transform.parent.InverseTransformPoint(preReq.transform.position)));
            this.stickChild.position = this.preReq.stickTarget.position;
        }
        else
        {
            // Otherwise the rect is a centred 300×300 square and the stick sits on the node.
            this.rect.pivot = new Vector2(.5f, .5f);
            this.rect.sizeDelta = new Vector2(300, 300);
            this.stick.position = this.transform.position;
        }


        #endregion

        /* Purchased but Null Return */
        if (this.purchased && !canSpawn)
        {
            // Walks back from the last skill to the highest one learned, shows it in the window
            // and marks the window as transitioning. With three skills all learned, i is 2 and
            // lockedData becomes skill 1; with one skill, lockedData stays null.
            for (int i = selectedData.Length - 1; i >= 0; i--)
            {
                if (selectedData[i].skill.IsUnlocked())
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
            // A hidden stick target is shown and parked at local (1,1,1), then slides to zero over
            // 0.1 s after a 0.6 s delay. A node that fails the preview check slides it back to
            // (1,1,1).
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
        if (this.meetsPurchasablePrereqs || this.purchased)
        {
            // This setup runs only on the frame the active visuals switch on. That is when the
            // first skill's tutorial is re-armed and selection moves to this node.
            if (!this.activeObject.activeSelf)
            {
                if (this.selectedData[0].tutorial != null)
                {
                    this.skillTutorialData = this.selectedData[0].tutorial;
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

        /*Learned, affordable or not*/
        SkillTreeData next = this.nextData;
        // All purchase images turn purchasedColor once every skill is learned. Otherwise the next
        // skill's cost shows, white when CheckPurchase passes and red when not.
        foreach (Image image in this.purchaseImages) image.color = next == null ? this.purchasedColor : this.unpurchasedColor;
        this.costObject.SetActive(next != null);
        if (next != null)
        {
            this.cost.text = next.cost.ToString();
            this.cost.color = next.CheckPurchase(next.skill) ? Color.white : Color.red;
        }

        #endregion

        #region Loop Actions

        // An unlock dialogue whose progress key is not yet set ends any running dialogue first.
        // The window-wide flag lets only the first such node start PostUpgradeDialogue. Because of
        // the progress check, the dialogue plays at most once per progress key.
        if (this.skillUnlockDialogue != String.Empty)
        {
            if (!ProgressManager.Instance.CheckProgress(this.skillUnlockDialogue) && Dialogue.instance != null)
            {
                Dialogue.instance.EndDialogue();
                if (!SkillTreeWindow.hasUnlockDialogBeenAdded)
                {
                    Dialogue.instance.speakingCharacterTransform = Player.instance.transform;
                    this.PostUpgradeDialogue();
                    SkillTreeWindow.hasUnlockDialogBeenAdded = true;
                }

                if (control) Dialogue.instance.StartDialogue(this.skillUnlockDialogue);
                //Immediately we play we say this dialogue is tracked
                ProgressManager.Instance.SetProgress(this.skillUnlockDialogue);
                //Now it's turned to null so we are sure that we don't come back from the dialogue and play again.
                this.skillUnlockDialogue = string.Empty;
            }
        }
        else if (this.skillTutorialData && !this.skillTutorialData.triggered && (!this.preReq || this.preReq.purchased))
        {
            // While dialogue is on screen, the tutorial is queued and a coroutine on this node
            // waits for the dialogue to end. Otherwise the popups start at once, the tutorial is
            // marked triggered and the shared queue is cleared.
            if (Dialogue.isActive)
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
                // Started on the GUI manager, so the popup sequence does not depend on this node
                // staying active.
                GUIManager.instance.StartCoroutine(PlayPopupCollection(this.skillTutorialData.popups.ToArray()));
                this.skillTutorialData.triggered = true;
                this.skillUnlockDialogue = String.Empty;
                hasQueuedTutorials = false;
                if (queuedTutorials != null)queuedTutorials.Clear();;
            }
        }

        #endregion
    }

    /// <summary>
    /// With no prerequisite, only the stick moves onto the node. A purchased node puts its own
    /// target on itself. A purchasable node swaps the ends: the prerequisite's target moves onto
    /// this node and this node's target onto the prerequisite end. Any other node pushes its target
    /// past the prerequisite end, away from this node, scaled by GetStickDistanceOffset.
    /// </summary>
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
        // Stick length times the multiplier, minus (1 + 1/stickPosOffset): length 10, multiplier
        // 0.2 and offset 2 give 2 − 1.5 = 0.5. A stickPosOffset of 0 makes the float result
        // negative infinity.
        float distance = Vector3.Distance(this.stickChild.position, this.stick.position);
        float sizeAmt = distance * this.stickLengthMultiplier;

        return sizeAmt - (1 + (1f / stickPosOffset));
    }

    public override void OnClick()
    {
        if (control) FMODUnity.RuntimeManager.PlayOneShot(clickSound, this.transform.position);
        // prev records whether the node was already fully learned, so the tutorial is marked seen
        // only when the clicked node still had a skill left.
        bool prev = this.purchased;
        if (!this.purchased)
        {
            // A locked or unaffordable node returns here after the click sound and changes
            // nothing.
            if (!this.meetsPurchasablePrereqs || !this.nextData.CheckPurchase(this.nextData.skill)) return;
            else
            {
                int walkerType = -1;
                // The skill line picks a player animation: MIND plays Lvl1Up, HEART Lvl2Up and
                // MOVE Lvl3Up; any other line plays none.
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
                    Player.instance.animator.Play("Lvl" + (walkerType + 1) + "Up");
            }
            // The purchase itself runs only when control is set; achievements are checked and the
            // tree status is logged either way.
            if (this.control) this.nextData.TryPurchase();
            SkillTreeData.CheckSkillTreeAchievements();
            Debug.Log("------------SKILL TREE STATUS-------------\n" + this.skillTreePanel.GetCostTotal(true));
        }
        if (this.selectedData[0].tutorial != null && !prev)
            CrabFile.TutorialSeen(this.selectedData[0].tutorial.tutorialType.ToString(), false);
        if (this.activeObject.activeSelf && this.closeWindowAfterUnlock)
            this.skillTreePanel.Close();

        this.activeObject.SetActive(false);
        this.inactiveObject.SetActive(true);
        // Refreshes every object tagged WebButton, this node included; each one needs a
        // SkillTreeButtonFlag component.
        GameObject[] buttons = GameObject.FindGameObjectsWithTag("WebButton");
        foreach (GameObject button in buttons) button.GetComponent<SkillTreeButtonFlag>().UpdateDisplay();
    }

    // Plays a tutorial's popups one after the other
    public static IEnumerator PlayPopupCollection(TutorialData[] popups)
    {
        foreach (TutorialData popup in popups)
        {
            // Before each popup, waits until no tutorial panel is open, then one more frame after
            // activating it, so popups appear one at a time in order.
            while (TutorialPopup.activePanelCount != 0)
                yield return null;
            TutorialPopup.ActivatePopUp(popup);
            yield return null;
        }
    }

    public IEnumerator PlayQueuedTutorialsRoutine()
    {
        // Checks every frame until dialogue closes, then plays this node's popups, marks its
        // tutorial triggered and clears the shared queue.
        while (Dialogue.isActive)
        {
            yield return null;
        }

        GUIManager.instance.StartCoroutine(PlayPopupCollection(this.skillTutorialData.popups.ToArray()));
        this.skillTutorialData.triggered = true;
        this.skillUnlockDialogue = String.Empty;
        
        hasQueuedTutorials = false;
        
        if (queuedTutorials != null) queuedTutorials.Clear(); 
    }
    
    public IEnumerator PostUpgradeDialogueRoutine()
    {
        // Runs only for a triggered tutorial with at least three popups. It waits one frame, then
        // until no popup, dialogue or window is open, then for the popup delay in real time.
        if (this.skillTutorialData && this.skillTutorialData.triggered && this.skillTutorialData.popups.Count >= 3)
        {
            yield return null;
            while (TutorialPopup.activePanelCount != 0 || Dialogue.isActive || GUIManager.instance.windowOpen)
                yield return null;
            //Wait some amount of time
            yield return new WaitForSecondsRealtime(GUIManager.instance.tutorialPopup.delay);
            //See if the title contains new in it.
            if (this.selectedData[0].displayTitle.Contains("New"))
            {
                //Get the localized text
                TutorialPopup popup = TutorialPopup.ActivatePopUp(this.selectedData[0].displayTitle, "", this.selectedData[0].displayImage);
                // This popup does not close by itself; it is faded out after 6 real seconds.
                popup.canDisappear = false;
                popup.movie.alpha = 1;
                popup.onCompleteMessage.AppendLine(this.selectedData[0].displayTitle.Localized());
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
