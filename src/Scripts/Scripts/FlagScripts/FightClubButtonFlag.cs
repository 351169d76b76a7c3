/*
 * A fight-club list entry. Initialize stores the owning list and the encounter, then shows the
 * encounter's icon and its score percent. Select and Click pass that encounter to the list's menu,
 * to preview it or to start the fight.
 */
using FMODUnity;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;

public class FightClubButtonFlag : ButtonFlag
{
    public FightclubButtonList list;
    public EncounterData data;
    public Image icon;
    public TextMeshProUGUI amountText;

    public void Initialize(FightclubButtonList list, EncounterData data)
    {
        this.list = list;
        this.data = data;
        this.icon.sprite = data.icon;
        this.amountText.text = FightclubMenu.GetScorePercent(data);
    }

    public void Select()
    {
        this.list.fightclubMenu.Select(this.data);
    }

    public void Click()
    {
        // The click sound plays only when control is set; the fight starts either way.
        if (control) FMODUnity.RuntimeManager.PlayOneShot(clickSound, this.transform.position);
        this.list.fightclubMenu.StartFight(this.data);
    }
}
