/*
 * Builds the paged list of stowaway buttons, one for each non-null entry in
 * DataLookup.stowawayCollectables, followed by the quick loadout buttons. Each button's counter,
 * position, affordability and unlocked state come from GameDataStorage. The same pass clears the
 * allUnlocked, allStickers, allPlushies and allTrading flags when an entry breaks them. Buttons go
 * into navigationList, buttonList and frameArray in spawn order, and UpdateStowawayButtons later
 * walks that order. The list rebuilds every time it is enabled.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PassengerButtonList : PagedButtonList {
    public PassengerMenu passengerMenu;
    public StowawaySize selectedSize;

    public StowawayCollectable startingSelection;
    public Transform searchResultsPanel;
    public bool allStickers, allPlushies, allTrading;
    public StowawayWeightCounter stickerLimit;
    public LoadoutButtonFlag[] quickLoadouts;
    public ButtonFlag mouseTopButton;

    public override void OnEnable() {
        base.OnEnable();
        SpawnCapsules();
    }

    public void SetStartingSelection(StowawayCollectable startingCapsule) {
        startingSelection = startingCapsule;
    }

    public override void SpawnCapsules() {
        ClearCapsules();
        Button firstButton = null;

        List<Transform> oldChildren = new List<Transform>();
        // Children are copied to a list first, because reparenting while iterating a Transform
        // changes what the loop sees. Every old child ends up under searchResultsPanel.
        foreach (Transform child in unlockedPanel) {
            oldChildren.Add(child);
        }
        foreach (Transform child in oldChildren) {
            child.SetParent(searchResultsPanel);
        }


        foreach (StowawayCollectable cap in DataLookup.stowawayCollectables) {
            if (cap == null) continue;

            PassengerButton capsuleButton = cap.SpawnPassengerButton(unlockedPanel);

            Button unlockedCounter = capsuleButton.unlockedCounter;
            Button lockedCounter = capsuleButton.lockedCounter;
            int capsuleCount = GameDataStorage.GetCapsuleAmount(cap);


            if (firstButton == null) firstButton = capsuleButton.button;

            // Both counters move to the end of the button's children and start hidden; only the
            // one that matches the owned count is then shown.
            lockedCounter.transform.SetAsLastSibling();
            lockedCounter.gameObject.SetActive(false);
            unlockedCounter.transform.SetAsLastSibling();
            unlockedCounter.gameObject.SetActive(false);
            // An unowned capsule shows the locked counter and clears allUnlocked and allStickers.
            // An owned one shows "X" and the count, for example "X3".
            if (capsuleCount == 0) {
                lockedCounter.gameObject.SetActive(true);
                allUnlocked = false;
                allStickers = false;
            }
            else if (cap.weight > 0) {
                unlockedCounter.gameObject.SetActive(true);
                unlockedCounter.GetComponent<CapsuleCounterFlag>().text.text = "X" + capsuleCount.ToString();
                if (!cap.plushie) allPlushies = false;
            }
            else if (cap.weight <= 0) {
                unlockedCounter.gameObject.SetActive(true);
                unlockedCounter.GetComponent<CapsuleCounterFlag>().text.text = "X" + capsuleCount.ToString();
                if (!cap.sticker) allTrading = false;
            }
            if (!cap.plushie) allPlushies = false;
            if (!cap.sticker) allTrading = false;

            RectTransform RT = capsuleButton.GetComponent<RectTransform>();
            // Anchoring to the left middle makes the anchoredPosition values below offsets from
            // the panel's left edge.
            RT.anchorMax = new Vector2(0, 0.5f);
            RT.anchorMin = new Vector2(0, 0.5f);

            // adding this capsule to the scene
            cap.playerCanAfford = true;
            // Weightless capsules are checked against the sticker limit: weight 0 with
            // tradeBonusCurrent 3 and a limit of 4 stays affordable. Positive weights no larger
            // than selectedSize are checked against the weight budget: weight 2 with 3 of 4
            // already carried gives 5 and is not affordable.
            if (cap.weight > (int)selectedSize) {
            } else if (cap.weight <= 0) {
                if (stickerLimit != null) {
                    cap.playerCanAfford = cap.weight + GameDataStorage.tradeBonusCurrent <= stickerLimit.stickerLimit;
                }
                RT.anchoredPosition = new Vector2(0, RT.anchoredPosition.y);
            } else {
                if (cap.weight + GameDataStorage.stowawayWeightCurrent > GameDataStorage.stowawayWeightMax) {
                    cap.playerCanAfford = false;
                }
                // Capsules of the selected size sit at x 0. Other weights go to fixed offsets, one
                // set for weight 1 and another for the rest.
                if (cap.weight == (int)selectedSize)
                    RT.anchoredPosition = new Vector2(0, RT.anchoredPosition.y);
                else if (cap.weight == 1)
                    RT.anchoredPosition = new Vector2(500 + 60, 25 / 2f);
                else
                    RT.anchoredPosition = new Vector2(560 + 60, 14 / 2f);
            }

            bool unlocked;
            // The starting selection always takes the initial focus; an equipped capsule takes it
            // only when nothing has taken it yet. Both count as unlocked without writing
            // cap.unlocked, so the checks below read its stored value.
            if (startingSelection != null && cap.ID == startingSelection.ID) {
                _startingSelectedObject = RT.GetComponent<Selectable>();
                unlocked = true;
            }
            else if (GameDataStorage.equippedStowaways.Contains(cap)) {
                if (!_startingSelectedObject) _startingSelectedObject = RT.GetComponent<Selectable>();
                unlocked = true;
            }
            else unlocked = cap.unlocked = GameDataStorage.capsulePurchaseCount[cap.ID] > 0;

            if (allUnlocked && cap.unlocked == false)
                allUnlocked = false;
            if (allStickers && cap.weight <= 0 && cap.unlocked == false)
                allStickers = false;

            SetUpButton(capsuleButton.button, unlocked);

            navigationList.Add(capsuleButton.button);
            buttonList.Add(capsuleButton.button);
            frameArray.Add(capsuleButton);

            if (Player.instance.IsPlayingKril() == false) {
                capsuleButton.noPurchaseHighlight.color = Color.white;
            }
            else capsuleButton.noPurchaseHighlight.color = ButtonList.nullColor;

            if (KeepUpdatingCapsuleButtonScale.main == null) {
                GameObject popPrefab = new GameObject();
                popPrefab.AddComponent<KeepUpdatingCapsuleButtonScale>();
                Instantiate(popPrefab);
            }

            KeepUpdatingCapsuleButtonScale.main.AddItem(capsuleButton);
        }
        // Falls back to the first spawned button, or to the empty display when nothing spawned.
        if (_startingSelectedObject == null) _startingSelectedObject = firstButton != null ? firstButton : emptyDisplay.GetComponent<Selectable>();

        // Emptiness is judged before the quick loadouts are appended, so it counts only stowaway
        // buttons.
        isEmpty = navigationList.Count == 0;
        if (navigationList.Count == 0) {
            emptyDisplay.raycastTarget = true;
            emptyDisplay.gameObject.SetActive(true);
        }
        else
            emptyDisplay.gameObject.SetActive(false);

        // spawn quickloadout buttons
        for (int j = 0; j < quickLoadouts.Length; j++) {
            LoadoutButtonFlag flagB = quickLoadouts[j];
            // Each loadout gets its index in quickLoadouts and joins the same navigation and frame
            // lists after the capsules.
            flagB.Initialize(j);
            navigationList.Add(flagB.button);
            buttonList.Add(flagB.button);
            frameArray.Add(flagB);
        }

        oldCapsuleCount = 69 + 1;

    }

    public void UpdateStowawayButtons() {
        for (int i = 0; i < frameArray.Count; i++) {
            // frameArray also holds loadout buttons. The as-cast gives null for those, so only
            // stowaway buttons update.
            PassengerButton f = frameArray[i] as PassengerButton;
            f?.UpdateStowawayButton();
        }
    }


}
