/*
 * Runs the stowaway equip window. Opening refreshes the stowaway buttons and relabels each quick
 * loadout as save or load, and closing reopens the status panel. OnApplyStowaways keeps
 * PassengerManager.activeStowaways and the file's equippedStowaways names in step for the slot
 * chosen earlier through SetSlot, then redraws the weight counter.
 */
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
            // Closes on the X key or on the Backpack action of Rewired player 0.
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
            // A missing loadout, or one named "Empty", offers saving: it turns grey, hides its
            // subtitle and stops being a raycast target. Otherwise it offers loading and shows the
            // loadout's name.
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

    // The stowaways of the file's inventory
    public List<InventoryData.InventorySlot> stowaways { get { return CrabFile.current.inventoryData.passengers; } }

    // Per slot, the stowaways held that may go in it: not equipped in another slot
    public List<InventoryData.InventorySlot>[] stowawaysInInventory {
        get {
            string[] equipped = CrabFile.current.inventoryData.equippedStowaways;
            // Builds one list per equipped slot. Example: equipped {"A", "B"} gives slot 0 every
            // held, unequipped stowaway plus A, and slot 1 the same plus B. Held means an amount
            // above 0.
            var perSlot = new List<InventoryData.InventorySlot>[equipped.Length];
            for (int i = 0; i < perSlot.Length; i++) {
                int s = i;
                perSlot[i] = stowaways.FindAll(st => st.amount > 0 && (System.Array.IndexOf(equipped, st.name) < 0 || equipped[s] == st.name));
            }
            return perSlot;
        }
    }

    // Equips the stowaway in the chosen slot, or takes it off if it is already on
    public void OnApplyStowaways(StowawayCollectable stowaway, InventoryData.InventorySlot inventorySlot) {
        string[] equipped = CrabFile.current.inventoryData.equippedStowaways;
        PassengerManager pm = PassengerManager.instance;
        while (pm.activeStowaways.Count <= slot) pm.activeStowaways.Add(null);
        // An equipped stowaway is taken off wherever it sits, found by its index in
        // activeStowaways rather than by slot.
        if (stowaway.GetEquipped()) {
            int at = pm.activeStowaways.IndexOf(stowaway);
            pm.UnequipPassenger(at);
            equipped[at] = InventoryData.EmptyStowawayName;
        } else {
            // A different stowaway already in the slot is removed first. The name is written only
            // if the equip actually took.
            if (pm.activeStowaways[slot] != null) { pm.UnequipPassenger(slot); equipped[slot] = InventoryData.EmptyStowawayName; }
            pm.EquipPassenger(stowaway, slot, false);
            if (stowaway.GetEquipped()) equipped[slot] = inventorySlot.name;
        }
        // The counter then shows the new carried weight.
        SetWeight();
    }

    // Shows the stowaway picked and every button's equipped state
    public void SelectStowaway(PassengerButtonFlag flag) {
        // Only the picked flag ends up marked as equipped; every other child flag is cleared.
        foreach (PassengerButtonFlag f in GetComponentsInChildren<PassengerButtonFlag>()) f.SetEquipped(f == flag);
        thumbnail.SetValuesImage(flag.stowawayCollectable.icon, flag.stowawayCollectable.GetLocalizedName(), flag.stowawayCollectable.GetLocalizedDesc());
    }

}
