/*
 * Drives the status page of the pause menu: level and derived stats, currencies, fork tier, the
 * player puppet, and the equipped stowaway and technique slots. OpenWindow refreshes each of these
 * from Player.instance and CrabFile.current before the base window opens, so the page shows
 * current values on every visit.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using Rewired;
using FMODUnity;

public class StatusPanel : MenuWindow {

    public ShellPopup shellPopup;
    public GameObject noShellPopup;

    public MenuWindow passengerMenu;
    public MenuWindow techMenu;

    public PauseMenuManager PauseMenuManager;
    public Selectable selectOnUpFromPassengers;
    public Selectable selectOnDownFromTechniques;


    public UIThumbnailWindow thumbnail;
    public StowawayWeightCounter stowawayCounter;
    public PassengerSlotButtonFlag[] passengerSlots;

    public TechSlotButtonFlag[] techSlots;


    public TextMeshProUGUI clipsText;
    public TextMeshProUGUI umamiCrystalText;
    public TextMeshProUGUI bloodstarText;

    public TextMeshProUGUI forkUpgradeText;

    public Animator puppetPlayerAnimator;
    public TextMeshProUGUI lvlText;
    public TextMeshProUGUI vitText;
    public TextMeshProUGUI atkText;
    public TextMeshProUGUI resText;
    public TextMeshProUGUI defText;
    public TextMeshProUGUI msgText;

    public PlayerView puppetPlayerView;

    public TextMeshProUGUI stowawaysInactiveWhileNaked;

    public override MenuWindow OpenWindow() {
        // Every display is rebuilt before the base open, so values changed since the last visit
        // show.
        SetStatText();
        SetKrilThumbnail();
        SetStowawaySlots();
        SetTechSlots();
        UpdateUpgradesText();
        return base.OpenWindow();
    }

    public override void Update() {
        bool isOpen = windowActive;
        // msgText shows only while the window is not active.
        msgText.enabled = !isOpen;
        base.Update();
    }


    public void SetStatText() {
        lvlText.text = Player.instance.overallLevel.ToString();
        // it's flavour text, it doesn't matter that it's based on 6 diff stats instead of the true 4
        atkText.text = PlayerStat.HelperAtk7(Player.instance.atk + Player.instance.luck).ToString();
        resText.text = PlayerStat.HelperAtk7(Player.instance.res + Player.instance.resTech + Player.instance.judgement).ToString();
        defText.text = PlayerStat.HelperAtk7(Player.instance.def + Player.instance.luck + Player.instance.resTech + Player.instance.atkTech).ToString();
        // Vitality uses a fifth of max HP plus judgement, truncated: maxHp 100 and judgement 3
        // pass 23 to HelperAtk7.
        vitText.text = PlayerStat.HelperAtk7((int)(Player.instance.maxHp / 5f + Player.instance.judgement)).ToString();
    }

    public void SetStatThumbnail(int x) {
        // 0, 1 and 2 show the ATK, RES and DEF descriptions, 100 clears the thumbnail, and any
        // other value leaves it as it was.
        switch (x) {
            case 0: // ATK
                thumbnail.SetValuesImage(null, "statAtk".Localized(), "statAtkDesc".Localized());
                break;
            case 1: // RES
                thumbnail.SetValuesImage(null, "statRes".Localized(), "statResDesc".Localized());
                break;
            case 2: // DEF
                thumbnail.SetValuesImage(null, "statDef".Localized(), "statDefDesc".Localized());
                break;
            case 100: // clear
                thumbnail.SetValues("");
                break;

        }
    }

    public void SetKrilThumbnail() {
        // Points the puppet at the live player, refreshes its fork and copies each worn costume
        // piece by key.
        puppetPlayerView.player = Player.instance;
        puppetPlayerView.UpdateFork();
        foreach (var piece in Player.instance.pv.costumehelper.worn) puppetPlayerView.costumehelper.Set(piece.Key, piece.Value);
    }

    public void BoopKrilThumbnail() {
        // Blends into the "boop" state over 0.1 of normalised time.
        puppetPlayerAnimator.CrossFade("boop", 0.1f);
    }

    public void UpdateUpgradesText() {
        clipsText.text = Player.instance.clips.ToString();
        umamiCrystalText.text = CrabFile.current.inventoryData.wallet.UmamiCrystals.ToString();
        // Max HP Boost items are shown as bloodstars; the fork tier reads like "3/5".
        bloodstarText.text = CrabFile.current.inventoryData.GetAmount("Max HP Boost").ToString();
        forkUpgradeText.text = CrabFile.current.inventoryData.stats.forkTier + "/5";
    }


    public override void FinishClosing() {
        // Clears the active flag and every slot highlight before the base close.
        windowActive = false;
        foreach (PassengerSlotButtonFlag slot in passengerSlots) {
            slot.highlightImage.enabled = false;
        }
        base.FinishClosing();
    }

    public void SetStowawaySlots() {
        int b = passengerSlots.Length;
        // Each slot shows its equipped stowaway, or is emptied with null values and rarity 0.
        for (int i = 0; i < b; i++) {
            StowawayCollectable cap = InventoryData.LookupEquippedStowaway(i);
            if (cap != null)
                passengerSlots[i].SetValues(cap.GetIcon(), i, cap.GetLocalizedName(), cap.GetLocalizedDesc(), cap.rarity);
            else passengerSlots[i].SetValues(null, i, null, null, 0);
        }
        stowawaysInactiveWhileNaked.enabled = false;

        // In the naked state the containers stay blue, the panel and icon turn grey, and the
        // notice shows. Otherwise the panel and container are blue and the icon is white.
        if (Player.instance.IsInNakedState()) {
            foreach (PassengerSlotButtonFlag rss in passengerSlots) {
                rss.highlightImage.enabled = false;
                rss.imageFlag.color = new Color32(27, 75, 187, 255);
                rss.containerFlag.color = new Color32(27, 75, 187, 255);
                rss.containerPanelFlag.color = new Color32(155, 155, 155, 255);
                rss.imageFlag.color = new Color32(155, 155, 155, 255);
            }
            stowawaysInactiveWhileNaked.enabled = true;
        }
        else {
            foreach (PassengerSlotButtonFlag rss in passengerSlots) {
                rss.imageFlag.color = new Color32(27, 75, 187, 255);
                rss.containerFlag.color = new Color32(27, 75, 187, 255);
                rss.containerPanelFlag.color = new Color32(27, 75, 187, 255);
                rss.imageFlag.color = new Color32(255, 255, 255, 255);
            }
        }
    }

    public void SetTechSlots() {
        // Runs over the file's umami slots, so techSlots needs at least as many entries. A slot
        // whose name finds no item is emptied.
        for (int i = 0; i < CrabFile.current.unlocks.umamiSlots.Length; i++) {
            if (InventoryData.LookupItem(CrabFile.current.unlocks.umamiSlots[i].name) != null)
                techSlots[i].SetValues(InventoryData.LookupItem(CrabFile.current.unlocks.umamiSlots[i].name).GetIcon(), i);
            else
                techSlots[i].SetValues(null, i);
        }
    }
}
