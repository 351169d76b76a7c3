using System.Collections;
using System.Collections.Generic;
using static GameManager;
using Menu;
using NaughtyAttributes;
using UnityEngine;

public class NPC_MoonSnail : NPC_Shopkeeper
{
    [BoxGroup("InteractMenu")]
    public MenuWindow promptMenu;
    [BoxGroup("InteractMenu")]
    public MenuWindow upgradeMenuPrefab;

    public bool isGhost;
    
    public override bool currentlySpearable
    {
        get
        {
            if (isGhost)
            {
                return false;
            }
            return base.currentlySpearable;
        }
    }

    public override bool alwaysShowChatBubble => true;

    public void UnlockShellSpells()
    {
        GetComponent<Collider>().enabled = false;
        GetComponent<HoverUserInterface>().active = false;
        active = false;
        Dialogue.instance.onDialogueEnded.AddListenerOnce(PlayDialogueAfterGhost);
        QuestHandler.instance.levelInvokes.AddListenerOnce(ZapPlayer);			
    }

    public void PlayDialogueAfterGhost()
    {
        EventManager.onGameEvent += ignore => StartCoroutine(DisableObject());
        Dialogue.instance.EnterDialogueMode($"{speakerID}_GhostTutorial2");
    }

    public void ZapPlayer()
    {
        Player.instance.canUseShell++;
        SaveDataMgr.SaveGameData();
        ActivateGameEvent(speakerID);
    }

    [ContextMenu("Open Menu")]
    public void OpenMenu()
    {
        switch (currentDialogueIndex)
        {
            case "Catcoon_Shop":
                OpenPromptMenu();
                break;
        }
    }


    public void OpenPromptMenu()
	{
		if (active == false || Dialogue.instance.state != Dialogue.DialogueState.Ended) return;
		
		if (isGhost) { Destroy(gameObject); return; }

        var window = Instantiate(promptMenu, Canvas_UI.instance.transform);
        var menu = window.GetComponentInChildren<Menu_Confirmation>();
        var oldCost = EatingShell_Head.ShellPriceByInt(Player.instance.canUseShell);
        var costToggle = menu.costToggle.GetComponent<CostToggle>();
        costToggle.lastCost = oldCost;
        costToggle.UpdateEntry(ShopListing.Currency.rawShell);
       
        if (Player.instance.canUseShell >= 4 && promptMenu != null)
        {
            menu.onTakePin += inter => {
                PinDismiss();
                
            };
        }
        else if (promptMenu != null)
        {
            if (Player.instance.wallet < oldCost)
            {
                costToggle.SetColor(Color.red);
            }

            menu.onYes += inter => {
				if(Player.instance.wallet >= oldCost)
                StartCoroutine(OpenTechniqueShopRoutine());
            };
        }
        window.OpenWindow();
        
    }

    public override void Interact()
    {
        switch (currentDialogueIndex)
        {
            case "Catcoon_Shop":
                StartCoroutine(OpenTechniqueShopRoutine());
                break;
            case "Catcoon_ShellTutorial":
                base.Interact();
                if (Player.instance.manifestDendrite < (uint)EatingShell_Player.SpellType.Return)
                    UnlockShelleport();
                break;
            case "Catcoon_ShellTutorial_Yes":
                base.Interact();
                Invoke(nameof(PlayShellTutorial), 0.1f);
                break;
            default:
                base.Interact();
                break;
        }
    }

    public IEnumerator OpenTechniqueShopRoutine()
    {
        yield return StartCoroutine(Dialogue.DialogueCoroutine(this, currentDialogueIndex));
        OpenMenu();
    }

    public void PlayShellTutorial()
    {
        StartCoroutine(PlayShellTutorialRoutine());
    }
    
    public void UnlockShelleport()
    {
        var normalStatue = new ShellStatueSpell(EatingShell_Player.SpellType.Return, transform.position);
        normalStatue.SpawnSealStatue();
        var statue = new ShellStatueSpell(EatingShell_Player.SpellType.Possess, transform.position);
        statue.SpawnSealStatue();     
    }

    public IEnumerator PlayShellTutorialRoutine()
    {
        var ghostA = FindObjectOfType<HoldableStatue>(true);
        yield return ghostA.ActivateContainedStatue();
    }
}
