/*
 * The technique window: opening refreshes every technique button before the base routine runs, and
 * SetSlot stores a chosen slot index on the menu.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Rewired;


public class TechMenu : MenuWindow {

    public PauseMenuManager pauseMenu;
    public TechButtonList buttonList;

    public StatusPanel statusPanel;
    public UIThumbnailWindow thumbnail;

    public int slot;

    [HideInInspector]
    public AdaptationCollectable cachedTech;

    public AdaptationCollectable startingData;

    public override void Update() {
        base.Update();
    }

    public override void FinishClosing() {
        base.FinishClosing();
    }

    public override IEnumerator CustomOpenRoutine() {
        buttonList.UpdateTechButtons();
        selected = true;
        return base.CustomOpenRoutine();
    }

    public void SetSlot(int choice) {
        slot = choice;
    }

}
