/*
 * Skill tree menu window. It keeps each SkillTreeButtonFlag's refund mode in line with whether its
 * first skill is unlocked, refreshes the button displays on open and close, and shows a thumbnail
 * for skills that can still be bought. The buttons come from CollectButtons, which gathers every
 * child flag, inactive ones included.
 */
using System.Collections.Generic;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;

public class SkillTreeWindow : MenuWindow
{
    [BoxGroup("SkillTreeWindow")]
    public GameObject unlockButton;
    [BoxGroup("SkillTreeWindow")]
    public Image unlockButtonFill;
    [BoxGroup("SkillTreeWindow")]
    public Color unlockButtonLockedColor;
    [BoxGroup("SkillTreeWindow")]
    public Color unlockButtonUnlockedColor;
    [BoxGroup("SkillTreeWindow")]
    public CostIcon cost;
    [BoxGroup("SkillTreeWindow")]
    public TextMeshProUGUI prompt;
    [BoxGroup("SkillTreeWindow")]
    public UIThumbnailWindow thumbnail;
    [BoxGroup("SkillTreeWindow")]
    public CurrencyCounter counter;
    [BoxGroup("SkillTreeWindow")]
    public bool isDebug;

    public ButtonFlag refundButton;
    [BoxGroup("SkillTreeWindow")]
    public bool isStandalone = false;
    public Menu_MoonSnail moonSnailMenu;
    public List<SkillTreeButtonFlag> buttons = new List<SkillTreeButtonFlag>();
    [HideInInspector]
    public SkillTreeData selectedData;
    [HideInInspector]
    public bool _transitioning;
    /// <summary>
    /// Static, so it is shared by all SkillTreeWindow instances; ClearUnlocks resets it.
    /// </summary>
    public static bool hasUnlockDialogBeenAdded;

    [HideInInspector]
    public bool preventUnlockingSkills = false;

    /// <summary>
    /// Sets each button's refundMode to whether its first skill is unlocked; every button needs at
    /// least one selectedData entry.
    /// </summary>
    public void RefreshRefund()
    {  
        for (int i = 0; i < buttons.Count; i++)
        {   
            buttons[i].refundMode = buttons[i].selectedData[0].skill.IsUnlocked();
        }
    }
    /// <summary>
    /// Refreshes refund state and displays before the base window opens, so the buttons show
    /// current state as soon as they appear.
    /// </summary>
    public override MenuWindow OpenWindow()
    {
        for (int i = 0; i < buttons.Count; i++)
        {   
            buttons[i].refundMode = buttons[i].selectedData[0].skill.IsUnlocked();
            buttons[i].UpdateDisplay();
        }
        return base.OpenWindow();
    }
    public override void FinishClosing()
    {
        for (int i = 0; i < buttons.Count; i++)
        {   
            buttons[i].UpdateDisplay();
        }
        base.FinishClosing();
    }
    /// <summary>
    /// Only switches refundMode on for unlocked skills, leaving other buttons as they are, and
    /// skips buttons that have no data.
    /// </summary>
    public void OnEnable()
    {
        for (int i = 0; i < buttons.Count; i++)
        {   
            if(buttons[i].selectedData.Length!=0)
            {
                if(buttons[i].selectedData[0].skill.IsUnlocked())
                {
                    buttons[i].refundMode = buttons[i].selectedData[0].skill.IsUnlocked();
                }
            }
        }
        base.Init();
    }

    // What the tree's skills cost in all (only the learned ones when onlyUnlocked)
    public int GetCostTotal(bool onlyUnlocked)
    {
        int total = 0;
        foreach (SkillTreeButtonFlag button in buttons)
            foreach (SkillTreeData data in button.selectedData)
                if (!onlyUnlocked || data.skill.IsUnlocked()) total += data.cost;
        return total;
    }

    // The window closed: the unlock dialogue may be added again on the next visit
    public void ClearUnlocks()
    {
        hasUnlockDialogBeenAdded = false;
    }

    [Button]
    public void CollectButtons()
    {
        buttons = new List<SkillTreeButtonFlag>(GetComponentsInChildren<SkillTreeButtonFlag>(includeInactive:true));
    }
    /// <summary>
    /// canSpawn is passed unchanged to each button's UpdateDisplay.
    /// </summary>
    [Button]
    public void UpdateAllButtonDisplays(bool canSpawn = false)
    {
        for (int i = 0; i < buttons.Count; i++)
        {
            buttons[i].UpdateDisplay(canSpawn);
        }
    }
    [Button]
    public void UpdateAllSticks()
    {
        for (int i = 0; i < buttons.Count; i++)
        {
            buttons[i].UpdateStick();
        }
    }

    /// <summary>
    /// Shows the thumbnail only when the prerequisites are met and the skill is still locked;
    /// otherwise it is hidden.
    /// </summary>
    public void SetThumbnail(SkillTreeData data, bool purchasePrereqsMet)
    {
        if (purchasePrereqsMet && !data.skill.IsUnlocked())
        {
            thumbnail.SetValuesImage(data.displayImage, data.displayTitle.Localized(), data.buttonLabel.Localized());
            thumbnail.gameObject.SetActive(true);
        }
        else
        {
            thumbnail.gameObject.SetActive(false);
        }
    }
}
