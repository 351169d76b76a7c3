/*
 * A shopkeeper that sells shell uses and can turn into a ghost. Interact branches by dialogue
 * index. "Catcoon_Shop" plays its dialogue and then opens a prompt priced by the current shell
 * count; the tutorial indexes spawn statues or wake a held one. UnlockShellSpells starts a chain.
 * When the current dialogue ends, the ghost tutorial plays. The next game event then hides the
 * snail once the dialogue state is Ended. The next level invoke adds a shell use, saves, and
 * raises a game event named by speakerID.
 */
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
            // A ghost can never be speared.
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
        chatBubble.gameObject.SetActive(false);
        active = false;
        // Both listeners are added once, so each step of the chain runs a single time.
        Dialogue.instance.onDialogueEnded.AddListenerOnce(PlayDialogueAfterGhost);
        QuestHandler.instance.levelInvokes.AddListenerOnce(ZapPlayer);			
    }

    public void PlayDialogueAfterGhost()
    {
        System.Action<string> disable = null;
        disable = ignore =>
        {
            EventManager.onGameEvent -= disable;
            StartCoroutine(DisableObject());
        };
        EventManager.onGameEvent += disable;
        Dialogue.instance.EnterDialogueMode($"{speakerID}_GhostTutorial2");
    }

    // Once its talk is over the snail leaves
    public IEnumerator DisableObject()
    {
        // Waiting for Ended keeps the snail visible until the running dialogue has fully closed.
        yield return new WaitUntil(() => Dialogue.instance.state == Dialogue.DialogueState.Ended);
        gameObject.SetActive(false);
    }

    // Every shell use is bought: the prompt's pin is taken and the snail is done
    public void PinDismiss()
    {
        active = false;
        StartCoroutine(DisableObject());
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
		// The prompt opens only while active and only once the dialogue state is Ended.
		if (active == false || Dialogue.instance.state != Dialogue.DialogueState.Ended) return;
		
		// A ghost snail is destroyed instead of opening the prompt.
		if (isGhost) { Destroy(gameObject); return; }

        var window = Instantiate(promptMenu, GUIManager.instance.transform);
        var menu = window.GetComponentInChildren<Menu_Confirmation>();
        // The price is read from the current shell count before anything changes it.
        var oldCost = Player.ShellPriceByInt(Player.instance.canUseShell);
        var costToggle = menu.costToggle.GetComponent<CostIcon>();
        costToggle.amount = oldCost;
        costToggle.Initialize(CostIcon.CostType.clips, oldCost);
       
        // At 4 or more shell uses, only the pin option is wired, and taking it dismisses the
        // snail.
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
                costToggle.amountText.color = Color.red;
            }

            // The wallet is checked again at click time, so Yes without enough clips does nothing.
            // With enough, it plays the current dialogue again and then calls OpenMenu.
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
                // Statues spawn only while manifestDendrite is below the Return spell's value.
                if (Player.instance.manifestDendrite < (uint)Player.SpellType.Return)
                    UnlockShelleport();
                break;
            case "Catcoon_ShellTutorial_Yes":
                base.Interact();
                // The tutorial starts 0.1 s after dialogue mode begins.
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
        // A Return statue and a Possess statue are both spawned at the snail's position.
        var normalStatue = new ShellStatueSpell(Player.SpellType.Return, transform.position);
        normalStatue.SpawnSealStatue();
        var statue = new ShellStatueSpell(Player.SpellType.Possess, transform.position);
        statue.SpawnSealStatue();     
    }

    public IEnumerator PlayShellTutorialRoutine()
    {
        // Takes the first HoldableStatue found, inactive ones included.
        var ghostA = FindObjectOfType<HoldableStatue>(true);
        yield return ghostA.ActivateContainedStatue();
    }
}
