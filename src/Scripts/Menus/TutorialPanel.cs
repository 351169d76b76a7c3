/*
 * Lists tutorials and shows one in the main popup. Opening rebuilds a button for each displayable
 * entry of TutorialData.database, where only locked optional entries are left out, and wires
 * controller navigation from the prompt buttons to the last one. SetTutorial maps a button's
 * position back to its database entry by counting displayable entries. GetNextValidData steps
 * through the database with wraparound. Closing clears GameDataStorage.tutorialPromptOpen, which
 * PauseMenuManager sets when it opens this panel as a timed prompt.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Video;
using NaughtyAttributes;

public class TutorialPanel : MenuWindow {

    [BoxGroup("Tutorial Panel")]
    public TutorialPopup mainPopup;
    [BoxGroup("Tutorial Panel")]
    public TutorialButtonFlag tutorialButton;
    [BoxGroup("Tutorial Panel")]
    public ButtonList tutorialButtonList;
    [BoxGroup("Tutorial Panel")]
    public GameObject thumbnail;
    [BoxGroup("Tutorial Panel")]
    public GameObject skillOrAdaptationThumbnail;
    [BoxGroup("Tutorial Panel")]
    public Image skillOrAdaptationThumbnailImage;
    [BoxGroup("Tutorial Panel")]
    public VideoPlayer videoPlayer;
    [BoxGroup("Tutorial Panel")]
    public GameObject videoPlayerGO;
    [BoxGroup("Tutorial Panel")]
    public ScrollRect scrollRect;
    [BoxGroup("Tutorial Panel")]
    public TutorialSidePrompt sidePrompt;
    [BoxGroup("Tutorial Panel")]
    public GameObject navParent;
    [BoxGroup("Tutorial Panel")]
    public TutorialCollection collection;
    [BoxGroup("Tutorial Panel")]
    public TextMeshProUGUI numberDisplay;
    [BoxGroup("Tutorial Panel")]
    [ReadOnly]
    public TutorialData data;
    [BoxGroup("Tutorial Panel")]
    public Selectable exitPromptButton, advPromptButton, skipPromptButton;
    [Foldout("Browser")]
    public int tutorialIndex;

    public override MenuWindow OpenWindow() {
        SpawnTutorials();
        return base.OpenWindow();
    }

    public void SpawnTutorials() {

        // Old buttons are destroyed from the last child down.
        for (int i = tutorialButtonList.listTransform.childCount-1; i >= 0; i--) {
            Transform b = tutorialButtonList.listTransform.GetChild(i);
            Destroy(b.gameObject);
        }
        ButtonFlag lastTab = null;

        // basic
        for (int j = 0; j < TutorialData.database.Count; j++) {
            TutorialData d = TutorialData.database[j];
            if (!IsDataValidForDisplay(d)) continue;
            TutorialButtonFlag t = Instantiate(tutorialButton.gameObject, tutorialButtonList.listTransform).GetComponent<TutorialButtonFlag>();
            // Locked entries still get a button, but it is not interactable.
            t.button.interactable = d.unlocked;
            t.GrabStuffFromData(d);
            // Non-optional entries are shown and tagged "Tutorial"; an unlocked TUTORIAL entry
            // raises a menu notification and any other clears it. Optional entries keep their
            // completed state as queued and are set up through SetOptionalize(false).
            if (d.tutorialCategory != tutorialCategory.OPTIONAL) {
                t.gameObject.SetActive(true);
                t.tag = "Tutorial";
                ButtonFlag m = t.button.GetComponent<ButtonFlag>();
                if (d.tutorialCategory == tutorialCategory.TUTORIAL && d.unlocked)
                    MenuProtoHandler.TriggerMenuNotification(m);
                else
                    MenuProtoHandler.ClearMenuNotification(m);
            } else {
                t.optionalTutorialQueued = d.completed;
                t.SetOptionalize(false);
            }
                // Reassigned on each pass, so after the loop it holds the last spawned button.
                lastTab = t.button.GetComponent<ButtonFlag>();
        }

        if (lastTab) {
            // Navigation is a struct, so each copy is edited and then written back. Up from the
            // three prompt buttons leads to the last tutorial, and the last tutorial's up leads to
            // the button before it.
            Navigation nav = exitPromptButton.navigation;
            nav.selectOnUp = lastTab.button;
            exitPromptButton.navigation = nav;

            nav = advPromptButton.navigation;
            nav.selectOnUp = lastTab.button;
            advPromptButton.navigation = nav;

            nav = skipPromptButton.navigation;
            nav.selectOnUp = lastTab.button;
            skipPromptButton.navigation = nav;

            if (lastTab.button.transform.GetSiblingIndex() > 0) {
                nav = lastTab.button.navigation;

                nav.selectOnUp = lastTab.button.transform.parent.GetChild(lastTab.button.transform.GetSiblingIndex()-1).GetComponent<ButtonFlag>().button;
                lastTab.button.navigation = nav;
            }

            // The ButtonFlag three levels above the list's transform also gets its up set to the
            // last tutorial.
            nav = tutorialButtonList.listTransform.parent.parent.parent.GetComponent<ButtonFlag>().button.navigation;
            nav.selectOnUp = lastTab.button;
            tutorialButtonList.listTransform.parent.parent.parent.GetComponent<ButtonFlag>().button.navigation = nav;
        }
    }

    /// <summary>
    /// True when any entry passes IsDataValidForDisplay.
    /// </summary>
    public bool ValidTutorialExists() {

        for (int j = 0; j < TutorialData.database.Count; j++) {
            TutorialData d = TutorialData.database[j];
            if (!IsDataValidForDisplay(d)) continue;
            return true;
        }

        return false;
    }


    public override void Update() {
        base.Update();
    }

    public void SetTutorial(int index, int siblingIndex) {
        tutorialIndex = index;
        SetTutorial(siblingIndex);
    }
    public void SetTutorial(int index) {
        // Stamps the button's enable frame, then finds its entry by counting displayable entries
        // down from the button's sibling index. Example: sibling 2 with a database of [valid,
        // locked optional, valid, valid] reaches 0 at the fourth entry and shows it. The loop
        // stops there only if tutorialIndex matches; later entries leave sibling below 0 and
        // change nothing.
        tutorialButtonList.unlockedList[index].frameEnabled = Time.frameCount;
        int sibling = tutorialButtonList.unlockedList[index].transform.GetSiblingIndex();
        for (int j = 0; j < TutorialData.database.Count; j++) {
            TutorialData d = TutorialData.database[j];
            if (!IsDataValidForDisplay(d)) continue;
            if (sibling == 0) {
                mainPopup.SetFromData(data = d, false, 0);
                if (tutorialIndex == j) {
                    break;
                }
            }
            sibling--;
        }
    }

    public int GetNextValidData(bool forward) {

        // Returns 0 when the database is empty or nothing is displayable, so the loop below always
        // finds a match.
        if (TutorialData.database.Count == 0) return 0;

        if (!HasUnlockedAny()) return 0;

        // An out-of-range tutorialIndex is reset to 0 before stepping.
        if (tutorialIndex < 0)
            tutorialIndex = 0;

        if (tutorialIndex >= TutorialData.database.Count) {
            tutorialIndex = 0;
        }

        // Starts one step from tutorialIndex and wraps at either end. Example: with four entries,
        // tutorialIndex 3 and forward, 4 wraps to 0. If the current entry is the only displayable
        // one, the search wraps back to it.
        int i = forward ? tutorialIndex + 1 : tutorialIndex - 1;


        while (true) {


            if (forward && i >= TutorialData.database.Count)
                i = 0;
            else if (!forward && i < 0)
                i = TutorialData.database.Count - 1;

            if (IsDataValidForDisplay(TutorialData.database[i]))
                break;

            i += forward ? 1 : -1;

        }

        return i;
    }

    public bool HasUnlockedAny() {
        foreach (TutorialData td in TutorialData.database)
            if (IsDataValidForDisplay(td))
                return true;
        return false;
    }

    public override void FinishClosing() {
        // The tutorial prompt is done: the pause menu closes again
        GameDataStorage.tutorialPromptOpen = false;
        base.FinishClosing();
    }

    public bool IsDataValidForDisplay(TutorialData d) {

        // Only a locked optional entry is hidden; every other entry, locked or not, is
        // displayable.
        if (d.unlocked == false && d.tutorialCategory == tutorialCategory.OPTIONAL)
            return false;

        return true;
    }
}
