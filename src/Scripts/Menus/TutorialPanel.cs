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
    [Foldout("Browser")]
    public int tutorialIndex;

    public override MenuWindow OpenWindow() {
        SpawnTutorials();
        return base.OpenWindow();
    }

    public void SpawnTutorials() {

        for (int i = tutorialButtonList.viewportTransform.childCount-1; i >= 0; i--) {
            Transform b = tutorialButtonList.viewportTransform.GetChild(i);
            Destroy(b.gameObject);
        }
        BinarySwitchMenuElement lastTab = null;

        // basic
        for (int j = 0; j < TutorialData.database.Count; j++) {
            TutorialData d = TutorialData.database[j];
            if (!IsDataValidForDisplay(d)) continue;
            TutorialButtonFlag t = Instantiate(tutorialButton.gameObject, tutorialButtonList.viewportTransform).GetComponent<TutorialButtonFlag>();
            t.button.interactable = d.unlocked;
            t.GrabStuffFromData(d);
            if (d.tutorialCategory != tutorialCategory.OPTIONAL) {
                t.gameObject.SetActive(true);
                t.tag = "Tutorial";
                BinarySwitchMenuElement m = (BinarySwitchMenuElement)t.button.GetComponent<MenuElement>();
                if (d.tutorialCategory == tutorialCategory.TUTORIAL && d.unlocked)
                    MenuProtoHandler.TriggerMenuNotification(m);
                else
                    MenuProtoHandler.ClearMenuNotification(m);
            } else {
                t.optionalTutorialQueued = d.completed;
                t.SetOptionalize(false);
            }
                lastTab = (BinarySwitchMenuElement)t.button.GetComponent<MenuElement>();
        }

        if (lastTab) {
            Navigation nav = collection.exitPromptButton.navigation;
            nav.selectOnUp = lastTab.button;
            collection.exitPromptButton.navigation = nav;

            nav = collection.advPromptButton.navigation;
            nav.selectOnUp = lastTab.button;
            collection.advPromptButton.navigation = nav;

            nav = collection.skipPromptButton.navigation;
            nav.selectOnUp = lastTab.button;
            collection.skipPromptButton.navigation = nav;

            if (lastTab.button.transform.GetSiblingIndex() > 0) {
                nav = lastTab.button.navigation;

                nav.selectOnUp = lastTab.button.transform.parent.GetChild(lastTab.button.transform.GetSiblingIndex()-1).GetComponent<SelectableFlag>().button;
                lastTab.button.navigation = nav;
            }

            nav = tutorialButtonList.viewportTransform.parent.parent.parent.GetComponent<BinarySwitchMenuElement>().button.navigation;
            nav.selectOnUp = lastTab.button;
            tutorialButtonList.viewportTransform.parent.parent.parent.GetComponent<BinarySwitchMenuElement>().button.navigation = nav;
        }
    }

    public bool ValidTutorialExists() {

        for (int j = 0; j < TutorialData.database.Count; j++) {
            TutorialData d = TutorialData.database[j];
            if (!IsDataValidForDisplay(d)) continue;
            return true;
        }

        return false;
    }


    public override void Update() {
        collection.MenuUpdate();
    }

    public void SetTutorial(int index, int siblingIndex) {
        tutorialIndex = index;
        SetTutorial(siblingIndex);
    }
    public void SetTutorial(int index) {
        tutorialButtonList.unlockedList[index].frameEnabled = Time.frameCount;
        int sibling = tutorialButtonList.unlockedList[index].transform.GetSiblingIndex();
        for (int j = 0; j < TutorialData.database.Count; j++) {
            TutorialData d = TutorialData.database[j];
            if (!IsDataValidForDisplay(d)) continue;
            if (sibling == 0) {
                collection.SetPreview(d);
                if (tutorialIndex == j) {
                    break;
                }
            }
            sibling--;
        }
    }

    public int GetNextValidData(bool forward) {

        if (TutorialData.database.Count == 0) return 0;

        if (!HasUnlockedAny()) return 0;

        if (tutorialIndex < 0)
            tutorialIndex = 0;

        if (tutorialIndex >= TutorialData.database.Count) {
            tutorialIndex = 0;
        }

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
        base.FinishClosing();
    }

    public bool IsDataValidForDisplay(TutorialData d) {

        if (d.unlocked == false && d.tutorialCategory == tutorialCategory.OPTIONAL)
            return false;

        return true;
    }
}
