/*
 * Runs the level-up panel. The player queues levels per stat slot in buyArray, and the panel
 * prices the queue, shows the wallet and cost text, and spends microplastics through BuyStats.
 * Counters describe consecutive bands of levels. GetCostScaleIndex maps an absolute level position
 * to a band, and that band picks the per-level price in costScale. StartRefund fills buyArray with
 * negative amounts, stores a payout in the static refundTotal and sets
 * Level.instance.levelBuyMode, which every cost check reads; EndRefund and CancelRefund leave that
 * mode again. Adding or removing queued levels re-checks affordability and starts or stops the
 * pulsing CantAffordRoutine held in CantAfford.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using NaughtyAttributes;
using TMPro;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

public class LevelPanel : MenuWindow
{
    [Foldout("Refs")] public UIThumbnailWindow ThumbnailWindow;
    /// <summary>
    /// One counter per band of levels. Its level field is the band's size, and summing these in
    /// order gives each band's starting position, which several methods rebuild as a running
    /// levelsToIndex.
    /// </summary>
    [Foldout("Refs")] public LevelUpCounter[] counters;
    [Foldout("Refs")] public ButtonFlag[] buttons;
    /// <summary>
    /// Sum of buyArray, refreshed after every change to the queue; it is compared with maxLevel
    /// before confirming or buying.
    /// </summary>
    [ReadOnly] public int levelsToPurchase;

    [Foldout("Refs")] public YesNoMenuWindow confirmPrompt;

    [Foldout("Refs")] public YesNoMenuWindow refundConfirm;

    public int maxLevel;
    /// <summary>
    /// Handle of the running CantAffordRoutine, kept so each new start can stop the previous pulse
    /// first; StartRefund sets it back to null.
    /// </summary>
    public Coroutine CantAfford;
    /// <summary>
    /// Negative per-slot amounts filled by StartRefund. ResetLevels copies them back into buyArray,
    /// and EndRefund compares buyArray's total against their sum.
    /// </summary>
    public int[] cacheLevelAmount;

    /// <summary>
    /// Queued level count per slot: positive entries are purchases, and after StartRefund the
    /// entries are negative refund amounts. It must hold at least four entries for SetStatText and
    /// at least as many as counters for SetCounterNumbers.
    /// </summary>
    public int[] buyArray;

    public Color defaultColor;
    public Color cantBuyColor;
    public Color pointsColor;
    public ButtonFlag confirmButton;

    [BoxGroup("Fields")]
    public TextMeshProUGUI currentLevelText;
    [BoxGroup("Fields")]
    public TextMeshProUGUI goalBuyLevelText;
    [BoxGroup("Fields")]
    [FormerlySerializedAs("totalCostText")]
    public TextMeshProUGUI CostOfNextLevelText;
    [BoxGroup("Fields")]
    public TextMeshProUGUI currentWalletText;
    [BoxGroup("Fields")]
    public TextMeshProUGUI walletAfterLevelText;
    [BoxGroup("Fields")]
    public GameObject nextLevelHeader;
    [BoxGroup("Fields")]
    public GameObject microplasticHeader;
    [BoxGroup("Fields")]
    public GameObject backButton;
    [BoxGroup("Fields")]
    public GameObject refundButton;
    [BoxGroup("Fields")]
    public GameObject cancelButton;
    [BoxGroup("Fields")]
    public LocalizedText levelHeader;

    [ReadOnly] public bool refundMode;
    // What is selected when the panel opens: the first window's button, else the first button in the container
    public Selectable initial, firstWindow;
    public Transform _container;

    /// <summary>
    /// Includes the refund part of totalBuyCost when levelBuyMode is on, so the wallet must cover
    /// both.
    /// </summary>
    public bool canAffordBuy { get { return CrabFile.current.microplastics >= totalBuyCost; } }
    /// <summary>
    /// Compares the wallet against nextTotalBuyCost, which is refundTotal plus the price of one
    /// more level.
    /// </summary>
    public bool canAffordNextBuy { get { return CrabFile.current.microplastics >= nextTotalBuyCost; } }
    [Foldout("Refs")] public TextMeshProUGUI[] statText;

    /// <summary>
    /// Writes the first four slots of buyArray into the four stat labels, then notifies SwitchFlag;
    /// statText needs four entries.
    /// </summary>
    public void SetStatText()
    {
        statText[0].text = $"Ives: {buyArray[0]}";
        statText[1].text = $"Seth: {buyArray[1]}";
        statText[2].text = $"Willa: {buyArray[2]}";
        statText[3].text = $"Toh: {buyArray[3]}";
        SwitchFlag.Switched();
    }
    /// <summary>
    /// Resets every counter's number to its character color and turns white the icon of the counter
    /// whose band starts exactly at position choice. With bands of 3 and 5 levels, choice 3 picks
    /// the second counter.
    /// </summary>
    public void SetSelectedCounter(int choice)
    {
        int levelsToIndex = 0;
        foreach (LevelUpCounter counter in counters)
        {
            counter.counter.color = counter.charColor.color;

            if(levelsToIndex==choice)
                counter.icon.color = Color.white;

            levelsToIndex += counter.level;
        }
    }
    /// <summary>
    /// After the base opening finishes, initial falls back to firstWindow and then to the first
    /// Selectable under _container. The result is stored in initial, so later openings skip the
    /// lookup.
    /// </summary>
    public override IEnumerator CustomOpenRoutine()
    {
        yield return base.CustomOpenRoutine();
        if (initial == null)
        {
            print("Initial Null");
            if (firstWindow != null)
            {
                initial = firstWindow;
            }
            else
            {
                initial = _container.GetComponentInChildren<Selectable>();
            }
        }

        initial.Select();
    }

    public override bool closePressed
    {
        get
        {
            if (base.closePressed)
            {
                return true;
            }
            return false;
        }
    }
    public void Init()
    {
        SetCounterNumbers();
    }

    /// <summary>
    /// The refund button only accepts input while levelBuyMode is on.
    /// </summary>
    public void RefreshRefundButton()
    {
        refundButton.GetComponent<ButtonFlag>().interactable = Level.instance.levelBuyMode;
    }
    /// <summary>
    /// Counters without a thumbnail leave the thumbnail window unchanged; levelUpID is read as a
    /// PlayerLevel to get its phrase key.
    /// </summary>
    public void SetThumbnailSlot(LevelUpCounter counter)
    {
        if (counter.hasThumbnail)
        {
            ThumbnailWindow.SetValues(((PlayerLevel)counter.levelUpID).phraseKey);
            ThumbnailWindow.Refresh();
        }
    }
    public void SetStatDisplay(int type)
    {
        // Finds the first counter with a positive level. A match stores count+1 so that a hit at
        // index 0 still ends the loop, since 0 is the not-found marker.
        int count = -1;
        int levelSelect = 0;
        while(levelSelect==0)
        {
            count++;
            levelSelect = counters[count].level>0? count+1: 0;
        }
        ThumbnailWindow.SetValues(((PlayerLevel)counters[count].levelUpID).phraseKey);
        ThumbnailWindow.Refresh();
        // headerIndices[type] becomes mainPhrase; the stat phrase and the header are then rebuilt
        // from the found counter.
        mainPhrase = headerIndices[type];
        statPhrase = ((PlayerLevel)counters[count].levelUpID).phraseKey;
        SetHeaderInfo();
    }
    
    /// <summary>
    /// Queues one more level for slot, refreshes the labels, then re-evaluates the confirm button.
    /// The threshold is refundTotal in levelBuyMode and 0 otherwise, so nothing can be confirmed
    /// until the queue costs more than that. If the queue is affordable but exceeds maxLevel,
    /// neither branch runs and the confirm button keeps its last state.
    /// </summary>
    public void AddStatBuy(int slot)
    {
        buyArray[slot]++;
        SetStatText();
        CostOfNextLevelText.text = $"{costOfNextLevel}";
        levelsToPurchase = buyArray.Sum();

        if (totalBuyCost>(Level.instance.levelBuyMode?refundTotal:0) && canAffordBuy && levelsToPurchase <= maxLevel)
        {
            if (CantAfford!=null)
            {
                // The pulse is stopped before the default color is restored; otherwise the
                // coroutine would overwrite the color on the next frame.
                StopCoroutine(CantAfford);
            }
            currentWalletText.color = defaultColor;
            confirmButton.interactable = true;
        }
        else if(totalBuyCost>(Level.instance.levelBuyMode?refundTotal:0) && !canAffordBuy)
        {
            if (CantAfford!=null)
            {
                StopCoroutine(CantAfford);
            }
            // Every start is preceded by stopping the previous handle, so only one pulse coroutine
            // is tracked through CantAfford.
            CantAfford = StartCoroutine(CantAffordRoutine());
        }
    }
    /// <summary>
    /// Counterpart of AddStatBuy that removes a queued level. When the cost falls to the threshold
    /// or below, confirming is disabled and the wallet text is reset to the current balance.
    /// </summary>
    public void SubtractStatBuy(int slot)
    {
        buyArray[slot]--;
        SetStatText();
        CostOfNextLevelText.text = $"{costOfNextLevel}";
        levelsToPurchase = buyArray.Sum();
        
        if(totalBuyCost<=(Level.instance.levelBuyMode?refundTotal:0))
        {
            confirmButton.interactable = false;
            currentWalletText.text = $"{CrabFile.current.microplastics}";
        }
        else
        {
            if (totalBuyCost>(Level.instance.levelBuyMode?refundTotal:0) && canAffordBuy && levelsToPurchase <= maxLevel)
            {
                if (CantAfford!=null)
                {
                    StopCoroutine(CantAfford);
                }
                currentWalletText.color = defaultColor;
                confirmButton.interactable = true;
            }
            else if(totalBuyCost>(Level.instance.levelBuyMode?refundTotal:0) && !canAffordBuy)
            {
                if (CantAfford!=null)
                {
                    StopCoroutine(CantAfford);
                }
                CantAfford = StartCoroutine(CantAffordRoutine());
            }
        }
    }
    /// <summary>
    /// Disables confirming, then on every frame rewrites the cost and wallet text and, while the
    /// queue is unaffordable, fades the wallet text's alpha. It never ends on its own and runs
    /// until stopped through CantAfford.
    /// </summary>
    public IEnumerator CantAffordRoutine()
    {
        confirmButton.interactable = false;
        float alpha = 0;
        currentWalletText.color = cantBuyColor;
        while (true)
        {
            CostOfNextLevelText.text = $"{costOfNextLevel}";
            currentWalletText.text = $"{CrabFile.current.microplastics}";
            // Uses unscaledTime so the pulse keeps going while the game is paused. The −π/2 phase
            // makes alpha 0 at t=0, 1 at t=0.25 and 0 again at t=0.5.
            alpha = (Mathf.Sin((4.0f*Mathf.PI*Time.unscaledTime)-(Mathf.PI/2.0f))/2.0f)+0.5f; // 2 pulses a sec
            if(!canAffordBuy)
            {
                currentWalletText.color = new Color(currentWalletText.color.r,currentWalletText.color.g,currentWalletText.color.b, alpha);
            }
            yield return new WaitForEndOfFrame();
        }
    }
    /// <summary>
    /// Zeroes every queued slot and its counter display; counters must be at least as long as
    /// buyArray.
    /// </summary>
    public void ClearStatBuy()
    {
        for (int i = 0; i < buyArray.Length; i++)
        {   
            counters[i].SetCount(0);
            buyArray[i] = 0;
        }
        SetStatText();
        CostOfNextLevelText.text = $"{costOfNextLevel}";
        levelsToPurchase = buyArray.Sum();
    }
    /// <summary>
    /// Restores buyArray to the refund amounts cached by StartRefund, so buyArray must be at least
    /// as long as cacheLevelAmount. levelsToPurchase is set to 0 whatever values are restored.
    /// </summary>
    public void ResetLevels()
    {
        for (int i = 0; i < cacheLevelAmount.Length; i++)
        {
            buyArray[i] = cacheLevelAmount[i];
        }
        levelsToPurchase = 0;
    }
    /// <summary>
    /// Gives each counter its queued amount and the end position of its band (its own level plus
    /// all earlier bands). It also loads the counter's icon from Resources at Icons/ plus the
    /// matching invNames entry.
    /// </summary>
    public void SetCounterNumbers()
    {
        int levelsToIndex = 0;
        for (int i = 0; i < counters.Length; i++)
        {
            counters[i].SetCount(buyArray[i],counters[i].level+levelsToIndex);
            counters[i].icon.sprite = Resources.Load<Sprite>("Icons/" + invNames[i]);
            levelsToIndex += counters[i].level;
        }
    }
    /// <summary>
    /// Same sum as buyArray.Sum(); the cost properties use it as the number of levels queued past
    /// Levelpos.
    /// </summary>
    public int buyArrayTotal
    {
        get
        {
            int count = 0;
            for (int i = 0; i < buyArray.Length; i++)
            {
                count += buyArray[i];
            }
            return count;
        }
    }
    public int[] levelsToIndex;
    /// <summary>
    /// Sets the localization key of levelHeader. In levelBuyMode, a positive queue for a slot uses
    /// headerIndices[1] and the level the queue would reach, so buyArray[0]=3 gives levels[2]. A
    /// negative amount in refund mode uses headerIndices[3] and the band start. Otherwise the key
    /// is MAINLEVEL with the band start's phrase. Each branch breaks out of the loop once a key is
    /// set.
    /// </summary>
    [Button]
    public void SetHeaderInfo()
    {
        int levelsToIndex = 0;
        for (int i = 0; i < counters.Length; i++)
        {
            if(levelsToIndex<=PlayerLevel._Max.Count)
                if(Level.instance.levelBuyMode)
                {
                    if(buyArray[i] >0)
                    {
                        levelHeader.SetKey(
                            $"PHRASE_LEVELUPMENU_{headerIndices[1]}_{PlayerLevel.levels[levelsToIndex+buyArray[i]-1].phraseKey}");
                        break;
                    }
                    else if(refundMode && buyArray[i] <0)
                    {
                            levelHeader.SetKey(
                                $"PHRASE_LEVELUPMENU_{headerIndices[3]}_{PlayerLevel.levels[levelsToIndex].phraseKey}");
                            break;
                    }
                    else
                    {
                        levelHeader.SetKey(
                        $"PHRASE_LEVELUPMENU_MAINLEVEL_{PlayerLevel.levels[levelsToIndex].phraseKey}");
                        break;
                    }
                }
                else
                {
                    levelHeader.SetKey(
                        $"PHRASE_LEVELUPMENU_MAINLEVEL_{PlayerLevel.levels[levelsToIndex].phraseKey}");
                    break;
                }

            levelsToIndex += counters[i].level;
        }
    }

    /// <summary>
    /// Per-band price of one level, indexed through GetCostScaleIndex.
    /// </summary>
    public float[] costScale;
    public string[] invNames;
    public string mainPhrase;
    public string statPhrase;
    /// <summary>
    /// Returns the index of the first band whose cumulative end reaches source. With bands of 3 and
    /// 5 levels, source 3 gives 0, source 4 gives 1, and any source past 8 falls through to 0.
    /// </summary>
    public int GetCostScaleIndex(int source)
    {
        int levelsToIndex = 0;
        for (int j = 0; j < counters.Length; j++)
        {
            levelsToIndex += counters[j].level;
            if(levelsToIndex>=source)
            {
                return j;
            }
        }
        return 0;
    }
    /// <summary>
    /// Price of the whole queue. Below the cap, with n queued levels and per-level price s from the
    /// band at Levelpos+n, (s/2)(n−1)n + sn equals s·n(n+1)/2, so s=100 and n=3 give 600. In
    /// levelBuyMode, half of refundTotal rounded to a multiple of 10 is added (260 adds 130).
    /// Exactly at the cap only s is charged, and past it the cost is 0.
    /// </summary>
    public int totalBuyCost
    {
        get 
        {
            if (Level.instance.Levelpos + buyArrayTotal < PlayerLevel._Max.Count)
            {
                return (Level.instance.levelBuyMode? (10*Mathf.RoundToInt(refundTotal/(10.0f*2))): 0) + Mathf.RoundToInt((costScale[GetCostScaleIndex(Level.instance.Levelpos+buyArrayTotal)] / 2) * (buyArrayTotal - 1) * buyArrayTotal + costScale[GetCostScaleIndex(Level.instance.Levelpos+buyArrayTotal)] * buyArrayTotal);
            }
            else if (Level.instance.Levelpos + buyArrayTotal == PlayerLevel._Max.Count)
            {
                return Mathf.RoundToInt(costScale[GetCostScaleIndex(Level.instance.Levelpos+buyArrayTotal)]);
            }
            else
                return 0;
        }
    }
    /// <summary>
    /// Raw cost of PlayerLevel.levels[level], rounded up by RoundCost and returned as a float.
    /// </summary>
    public float CostOfLevelAtIndex(int level)
    {
        float floorRoundOff = 0;        
        floorRoundOff = RoundCost(PlayerLevel.levels[level].cost);
        return   floorRoundOff;
    }
    /// <summary>
    /// Rounds up to the next multiple of 20 unless the value already is one: 40 stays 40, and 45
    /// becomes 60.
    /// </summary>
    public int RoundCost(int num)
    {
        return(num%20==0)? num: 20*(Mathf.FloorToInt(num/20f)+1);
    }
    /// <summary>
    /// Logs each level as index;raw cost;rounded cost, from an inspector button.
    /// </summary>
    [Button]
    public void PrintAllCosts()
    {
        for (int i = 0; i < PlayerLevel.levels.Count; i++)
        {
            Debug.Log($"{i};{PlayerLevel.levels[i].cost};{CostOfLevelAtIndex(i)}");
        }
    }
    /// <summary>
    /// refundTotal plus the price of one level beyond the current queue; past the cap it is 0.
    /// </summary>
    public int nextTotalBuyCost
    {
        get
        {
            if(Level.instance.Levelpos + buyArrayTotal + 1 < PlayerLevel._Max.Count)
            {
                return refundTotal + Mathf.RoundToInt(costScale[GetCostScaleIndex(Level.instance.Levelpos+buyArrayTotal+1)]);
            }
            else if (Level.instance.Levelpos + buyArrayTotal + 1 == PlayerLevel._Max.Count)
            {
                return refundTotal + Mathf.RoundToInt(costScale[GetCostScaleIndex(Level.instance.Levelpos+buyArrayTotal+1)]);
            }
            else
                return 0;
        }
    }
    /// <summary>
    /// Price of the single next level, taken from the band that contains Levelpos plus the queue
    /// plus one. Past the cap, the position is logged and half the price of whatever band
    /// GetCostScaleIndex returns is used.
    /// </summary>
    public int costOfNextLevel
    {
        get
        {
            if(Level.instance.Levelpos + buyArrayTotal + 1 < PlayerLevel._Max.Count)
            {
                return Mathf.RoundToInt(costScale[GetCostScaleIndex(Level.instance.Levelpos+buyArrayTotal+1)]);
            }
            else if (Level.instance.Levelpos + buyArrayTotal + 1 == PlayerLevel._Max.Count)
            {
                return Mathf.RoundToInt(costScale[GetCostScaleIndex(Level.instance.Levelpos+buyArrayTotal+1)]);
            }
            else
            {
                Debug.Log($"{Level.instance.Levelpos + buyArrayTotal + 1}");
                return Mathf.RoundToInt(costScale[GetCostScaleIndex(Level.instance.Levelpos+buyArrayTotal+1)]/2);
            }
        }
    }
    /// <summary>
    /// Confirm action: with levelBuyMode off, or on but outside refund mode, it buys; in refund
    /// mode it ends the refund.
    /// </summary>
    [Button]
    public void TryPurchase()
    {
        if(Level.instance.levelBuyMode)
        {
            if(!refundMode)
                BuyStats();
            else
            {
                EndRefund();
            }
        }
        else
        {
            BuyStats();
            return;
        }
    }
    /// <summary>
    /// Buys only when the queue is affordable and within maxLevel. Each queued level triggers one
    /// SetLevel call with the level at the current Levelpos. Whether or not the purchase happened,
    /// the player's overall level and the labels are refreshed afterwards.
    /// </summary>
    public void BuyStats()
    {
        levelsToPurchase = buyArray.Sum();

        if (totalBuyCost <= CrabFile.current.microplastics && canAffordBuy && levelsToPurchase <= maxLevel)
        {
            // A completed purchase discards the wallet snapshot taken by StartRefund.
            Level.instance.microplasticsFromRefund = 0;

            // Charged before buyArray is drained, since totalBuyCost is derived from buyArrayTotal
            // and would read a smaller queue once slots are decremented.
            CrabFile.current.microplastics -= totalBuyCost;

            for (int i = 0; i < buyArray.Length; i++)
            {
                if(buyArray[i]>0)
                {
                    while (buyArray[i] > 0)
                    {
                        buyArray[i]--;
                        CrabFile.current.SetLevel(PlayerLevel.GetByIndex(Level.instance.Levelpos).level);
                    }
                }
            }
            ClearStatBuy();
        }
        Player.instance.overallLevel = Level.instance.Levelpos;
        SetStatText();
        CostOfNextLevelText.text = $"{costOfNextLevel}";
        levelsToPurchase = buyArray.Sum();
    }
    /// <summary>
    /// Toggles refunding: outside levelBuyMode it starts a refund, and inside it clears the queue
    /// and ends the refund.
    /// </summary>
    public void TryRefund()
    {
        if (!Level.instance.levelBuyMode)
        {
            StartRefund();
        }
        else if(Level.instance.levelBuyMode)
        {
            ClearStatBuy();
            EndRefund();
        }
        else
            return;
    }

    /// <summary>
    /// Static, so all LevelPanel instances share it; GetRefund writes it, and the buy-mode cost
    /// checks add it in.
    /// </summary>
    public static int refundTotal;
    public string[] headerIndices;
    /// <summary>
    /// Walks back one level at a time from PlayerLevel.GetFirst(Levelpos). For each level it adds
    /// half of that level's band price, scaled by 1.1 to the power of refundedLevels and floored,
    /// and takes the level off its band's count, stopping when the first four counts reach zero.
    /// With refundedLevels 2 and price 100, one level adds floor(50·1.21)=60. It needs at least
    /// four counters, and the do loop counts at least one level.
    /// </summary>
    public int GetRefund()
    {
        int total = 0;
        int[] cachedArray = new int[counters.Length];
        for (int i = 0; i < counters.Length; i++)
        {
            cachedArray[i] = counters[i].level;
        }

        int cachedMax = PlayerLevel.GetFirst(Level.instance.Levelpos);
        int refundLevelsCount = 0;
        do
        {
            int index = PlayerLevel.IndexOf(PlayerLevel.GetByIndex(cachedMax - refundLevelsCount).name);
            total = Mathf.FloorToInt(total+((costScale[GetCostScaleIndex(index)]/2.0f)*Mathf.Pow(1.1f,CrabFile.current.refundedLevels)));
            cachedArray[GetCostScaleIndex(index)]--;

            refundLevelsCount++;
        }while(!(cachedArray[0] == 0 && cachedArray[1] == 0 && cachedArray[2] == 0 && cachedArray[3] == 0));
        refundTotal = total;
        
        return total;
    }
    /// <summary>
    /// Switches the panel into refund mode. The wallet is saved into microplasticsFromRefund, and a
    /// stale Yes click on refundConfirm is cleared so it does not fire again. GetRefund fills
    /// refundTotal before levelBuyMode is set.
    /// </summary>
    public void StartRefund()
    {
        Level.instance.microplasticsFromRefund=CrabFile.current.microplastics;
        confirmButton.gameObject.SetActive(true);
        refundMode = true;
        
        if(refundConfirm.Yes.clicked)
        {
            refundConfirm.Yes.clicked = false;
        }
        refundConfirm.gameObject.SetActive(false);

        GetRefund();

        Level.instance.levelBuyMode = true;

        ThumbnailWindow.GetComponent<Animator>().Play("MssLevelSpecs_Show");
        foreach (var button in buttons)
        {
            button.gameObject.SetActive(true);
        }
        // For each counter, the band start offset is the sum of the earlier bands. The level at
        // Levelpos minus that offset names the band whose full size is cached as a negative refund
        // amount, and whose phrase goes into the counter's prestige header with headerIndices[2].
        for (int i = 0; i < counters.Length; i++)
        {
            counters[i].gameObject.SetActive(true);
            counters[i].SetCount(0);
            int levelsToIndex = 0;
            for(int j = 0;j<i;j++)
            {
                levelsToIndex+=counters[j].level;
            }
            int index = PlayerLevel.IndexOf(PlayerLevel.GetByIndex(Level.instance.Levelpos-levelsToIndex).name);
            cacheLevelAmount[i]=-counters[GetCostScaleIndex(index)].level;
            string headerPhrase = $"PHRASE_LEVELUPMENU_{headerIndices[2]}_{((PlayerLevel)counters[GetCostScaleIndex(index)].levelUpID).phraseKey}";
            counters[i].levelPrestigeHeader.SetKey(headerPhrase);
            
        }
        FindObjectOfType<HUDManager>()?.UpdateClipsText();
        // A copy, so later edits to buyArray leave the cached refund amounts intact for
        // ResetLevels and EndRefund.
        buyArray = (int[])cacheLevelAmount.Clone();
        SetStatText();
        CostOfNextLevelText.text = $"{costOfNextLevel}";

        if (CantAfford != null)
        {
            StopCoroutine(CantAfford);
        }
        CantAfford = null;
        
        // levelBuyMode was set above, so this shows refundTotal/2 with integer division (251 shows
        // 125).
        currentWalletText.text = $"{(Level.instance.levelBuyMode?refundTotal/2:0)}";
        currentWalletText.color = defaultColor;
        confirmButton.interactable = false;
    }
    /// <summary>
    /// Leaves refund and buy mode. It clears the prompt clicks, zeroes
    /// MSSMenuManager.microplasticGain, restores the next-level header, restarts the thumbnail
    /// animation and hides the slot buttons and counters. The confirm button is hidden but left
    /// interactable for the next time it is shown.
    /// </summary>
    public void EndRefund()
    {
        refundMode = false;
        
        if(confirmPrompt.Yes.clicked || confirmPrompt.No.clicked)
        {
            confirmPrompt.Yes.clicked = false;
            confirmPrompt.No.clicked = false;
        }
        confirmPrompt.gameObject.SetActive(false);

        MSSMenuManager.microplasticGain=0;
        
        Level.instance.levelBuyMode = false;
        
        if(buyArrayTotal>cacheLevelAmount.Sum())
        {
            ClearStatBuy();
        }

        microplasticHeader.SetActive(false);
        nextLevelHeader.SetActive(true);
        ThumbnailWindow.gameObject.SetActive(false);
        // Toggling the thumbnail off and on before Play restarts its show animation.
        ThumbnailWindow.gameObject.SetActive(true);
        ThumbnailWindow.GetComponent<Animator>().Play("MssLevelSpecs_Show");
        SetCounterNumbers();
        foreach (var button in buttons)
        {
            button.gameObject.SetActive(false);
        }
        for (int i = 0; i < counters.Length; i++)
        {
            counters[i].gameObject.SetActive(false);
        }

        ClearStatBuy();
        confirmButton.gameObject.SetActive(false);
        confirmButton.interactable = true;
    }
    /// <summary>
    /// Backs out of refund mode without touching buyArray. It restores the back and refund buttons,
    /// hides cancel and resets the header to the current level's main phrase.
    /// </summary>
    [Button]
    public void CancelRefund()
    {
        FindObjectOfType<HUDManager>()?.UpdateClipsText();
        MSSMenuManager.microplasticGain=0;
        Level.instance.levelBuyMode = false;
        refundMode = false;
        
        if(refundConfirm.Yes.clicked)
        {
            refundConfirm.Yes.clicked = false;
        }
        refundConfirm.gameObject.SetActive(false);

        ThumbnailWindow.gameObject.SetActive(false);
        ThumbnailWindow.gameObject.SetActive(true);
        ThumbnailWindow.GetComponent<Animator>().Play("MssLevelSpecs_Show");
        
        microplasticHeader.SetActive(false);
        nextLevelHeader.SetActive(true);
        backButton.SetActive(true);
        refundButton.SetActive(true);
        refundButton.GetComponent<ButtonFlag>().interactable = true;
        cancelButton.SetActive(false);

        levelHeader.SetKey($"PHRASE_LEVELUPMENU_MAINLEVEL_{PlayerLevel.GetByIndex(Level.instance.Levelpos).phraseKey}");
        
        foreach (var button in buttons)
        {
            button.gameObject.SetActive(false);
        }
        for (int i = 0; i < counters.Length; i++)
        {
            counters[i].gameObject.SetActive(false);
        }
    }
    public void SetRefundText(bool status)
    {
    }
}
