using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public partial class HUDManager
{
    // The affliction each accumulating stat fills the bar of.
    public static readonly Dictionary<StatDatabase, HitEvent.AFFLICTIONTYPE> afflictionbarref = new Dictionary<StatDatabase, HitEvent.AFFLICTIONTYPE>
    {
        { StatDatabase.HP, HitEvent.AFFLICTIONTYPE.FEAR }, { StatDatabase.GUNKACCUM, HitEvent.AFFLICTIONTYPE.GUNK },
        { StatDatabase.POISONACCUM, HitEvent.AFFLICTIONTYPE.POISON }, { StatDatabase.HYPNOSISACCUM, HitEvent.AFFLICTIONTYPE.HYPNOSIS },
        { StatDatabase.SCOURACCUM, HitEvent.AFFLICTIONTYPE.SCOUR }, { StatDatabase.BLEACHACCUM, HitEvent.AFFLICTIONTYPE.BLEACH },
    };

    // A stat from where the game keeps it: health and umami on the player, an affliction's build-up in its status effect
    // (its time left of its whole time), the rest (unlocks, uses) in the save's value table.
    public static float Stat(StatDatabase stat)
    {
        Player p = Player.instance;
        switch (stat)
        {
            case StatDatabase.HP:
                return p.health;
            case StatDatabase.HPMAX:
                return p.maxHp;
            case StatDatabase.UMAMICRYSTALS:
                return p.umami;
            case StatDatabase.UMAMICRYSTALSMAX:
                return p.umamiMeter.maxUmami;
            case StatDatabase.BARBEDHOOK_EQUIP:
                return p.barbedHookLevel;
            case StatDatabase.GUNKACCUM: case StatDatabase.GUNKACCUMMAX:
                return Affliction(p, typeof(GunkEffect), stat == StatDatabase.GUNKACCUMMAX);
            case StatDatabase.HYPNOSISACCUM: case StatDatabase.HYPNOSISACCUMMAX:
                return Affliction(p, typeof(HypnosisEffect), stat == StatDatabase.HYPNOSISACCUMMAX);
            case StatDatabase.SCOURACCUM: case StatDatabase.SCOURACCUMMAX:
                return Affliction(p, typeof(ScourEffect), stat == StatDatabase.SCOURACCUMMAX);
            case StatDatabase.BLEACHACCUM: case StatDatabase.BLEACHACCUMMAX:
                return Affliction(p, typeof(BleachEffect), stat == StatDatabase.BLEACHACCUMMAX);
            case StatDatabase.POISONACCUM: case StatDatabase.POISONACCUMMAX:
                return Affliction(p, typeof(Sludge), stat == StatDatabase.POISONACCUMMAX);
            default:
                return CrabFile.current.GetInt(stat.ToString());
        }
    }

    // Without the effect nothing has built up (of a whole of 1)
    static float Affliction(Player p, Type effectType, bool max)
    {
        StatusEffect effect = p.entityStatusEffects.GetFirstEffectOfType(effectType);
        return effect == null ? (max ? 1f : 0f) : max ? effect.totalDecayTime : effect.decayTime;
    }

    // A new scene drops the old one's enemy bars and side prompts.
    public void SceneCheck(Scene scene, LoadSceneMode mode)
    {
        ResetHUD();
    }

    // Counts the time down in real seconds, showing each, then calls done.
    public IEnumerator TimerRepeater_RealTime(TimeSpan time, Action<TimeSpan> tick, Action done)
    {
        for (; time > TimeSpan.Zero; time -= TimeSpan.FromSeconds(1))
        {
            tick(time);
            yield return new WaitForSecondsRealtime(1f);
        }
        done();
    }

    public IEnumerator WaitForSeconds(Action call, float seconds)
    {
        yield return new UnityEngine.WaitForSeconds(seconds);
        call();
    }

    // The clips counter shows the wallet's clips.
    public void UpdateClipsText()
    {
        clipsText.text = CrabFile.current.inventoryData.wallet.clips.ToString();
    }

    // Updates the counter, then pops it up and settles it back.
    public void AnimateCurrencyCounterRect(Action update)
    {
        update();
        clipsCounterShowing = true;
        clipsCounterRect.localScale = Vector3.one * 1.35f;
        clipsTweener = clipsCounterRect.DOScale(1, 0.5f);
        clipsTweener.OnComplete(() => clipsCounterShowing = false);
    }

    // Shows the slot on the HUD at the position, framed in the colour; without a position, takes it off.
    public void AddSlotAs(ItemSlot slot, Color borderColor, Vector2? position)
    {
        slot.gameObject.SetActive(position.HasValue);
        if (!position.HasValue)
            return;
        slot.transform.SetParent(canvas.transform, false);
        ((RectTransform)slot.transform).anchoredPosition = position.Value;
        slot.border.color = borderColor;
    }
}
