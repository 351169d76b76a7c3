using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Rewired;

public class PassengerMenu : MenuWindow {

    public PauseMenuManager pauseMenu;
    public PassengerButtonList buttonList;

    public StatusPanel statusPanel;
    public UIThumbnailWindow thumbnail;

    public ButtonFlag[] buttons;

    public StowawayWeightCounter counter;

    [HideInInspector]
    public int slot;

    public override void Update() {
        base.Update();
    }

    public override bool closePressed {
        get {
            return Input.GetKeyDown(KeyCode.X) || ReInput.players.GetPlayer(0).GetButtonDown("Backpack");
        }
    }

    public override void FinishClosing() {
        base.FinishClosing();
    }

    public override IEnumerator CustomOpenRoutine() {
        buttonList.UpdateStowawayButtons();
        selected = true;
        for (int i = 0; i < buttonList.quickLoadouts.Length; i++) {
            LoadoutButtonFlag loadFlag = buttonList.quickLoadouts[i];
            loadFlag.frameEnabled = Time.frameCount;
            if (loadFlag.loadout == null || loadFlag.loadout.loadoutName == "Empty") {
                loadFlag.nameText.text = "Save Loadout";
                loadFlag.nameText.overflowMode = TextOverflowModes.Ellipsis;
                loadFlag.nameText.ForceMeshUpdate(true);
                loadFlag.subText.enabled = false;
                loadFlag.container.color = Color.gray;
                loadFlag.container.raycastTarget = false;
            } else {
                loadFlag.nameText.text = "Load Loadout";
                loadFlag.nameText.overflowMode = TextOverflowModes.Ellipsis;
                loadFlag.nameText.ForceMeshUpdate(true);
                loadFlag.subText.enabled = true;
                loadFlag.subText.text = loadFlag.loadout.loadoutName;
                loadFlag.subText.overflowMode = TextOverflowModes.Ellipsis;
                loadFlag.subText.ForceMeshUpdate(true);
                loadFlag.container.color = Color.white;
                loadFlag.container.raycastTarget = true;
            }
        }
        return base.CustomOpenRoutine();
    }


    public void SetWeight() {
        counter.SetCounter(GameDataStorage.stowawayWeightCurrent);
    }

    public override IEnumerator CustomCloseRoutine() {
        // use goto top to disable mouse movement
        buttonList.mouseTopButton.frameEnabled = Time.frameCount;
        statusPanel.OpenWindow();
        return base.CustomCloseRoutine();
    }

    public void SetSlot(int choice) {
        slot = choice;
    }

}
