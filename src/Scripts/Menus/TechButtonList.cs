/*
 * Builds the paged list of technique buttons, one for each non-null entry in
 * DataLookup.adaptationCollectables, marked unlocked when collected. The list rebuilds whenever it
 * is enabled, and UpdateTechButtons later refreshes the same buttons in spawn order.
 */
using UnityEngine;
using UnityEngine.UI;

public class TechButtonList : PagedButtonList {

    public TechMenu techMenu;

    public override void OnEnable() {
        base.OnEnable();
        SpawnCapsules();
    }

    public override void SpawnCapsules() {
        ClearCapsules();
        Button firstButton = null;
        foreach (AdaptationCollectable cap in DataLookup.adaptationCollectables) {
            if (cap == null)
                continue;

            TechButton capsuleButton = cap.SpawnTechButton(unlockedPanel);
            if (firstButton == null) firstButton = capsuleButton.button;
            RectTransform RT = capsuleButton.GetComponent<RectTransform>();
            RT.anchorMax = new Vector2(0, 0.5f);
            RT.anchorMin = new Vector2(0, 0.5f);

            // A button is unlocked when its technique is in collectedAdaptations; any locked
            // button clears allUnlocked.
            bool unlocked = GameDataStorage.collectedAdaptations.Contains(cap);
            if (allUnlocked && unlocked == false) {
                allUnlocked = false;
            }

            SetUpButton(capsuleButton.button, unlocked);

            navigationList.Add(capsuleButton.button);
            buttonList.Add(capsuleButton.button);
            frameArray.Add(capsuleButton);

        }
        _startingSelectedObject = firstButton != null ? firstButton : emptyDisplay.GetComponent<Selectable>();

        isEmpty = navigationList.Count == 0;
        if (navigationList.Count == 0) {
            emptyDisplay.raycastTarget = true;
            emptyDisplay.gameObject.SetActive(true);
        }
        else
            emptyDisplay.gameObject.SetActive(false);
        // With no buttons, the empty display joins navigation so that selection still has a
        // target.
        if (navigationList.Count == 0)
            navigationList.Add(emptyDisplay);
        oldCapsuleCount = 69 + 1;

    }

    public void UpdateTechButtons() {
        int capIndex = 0;
        for (int i = 0; i < frameArray.Count; i++) {
            // Nulls are skipped just as SpawnCapsules skipped them, so button i pairs with the
            // i-th non-null technique. frameArray must hold only TechButtons, in that order.
            while (DataLookup.adaptationCollectables[capIndex] == null)
                capIndex++;
            AdaptationCollectable cap = DataLookup.adaptationCollectables[capIndex++];
            TechButton f = (TechButton)frameArray[i];
            // A technique with scrapCost -1 on a button that is still locked is shown as null.
            f.Initialize(cap.scrapCost == -1 && f.unlocked == false
                                        ? null
                                        : cap);
        }
    }
}
