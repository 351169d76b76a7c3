/*
 * A chest holding one Item found under itemHolder. Start hides the shell-related objects, finds
 * the item, renames the object after it and hides the shell. It then either shows an already-open
 * chest or wires the chest to its SaveStateKillableEntity. That wiring swaps in the shell at once
 * or listens for progress results to autosave or to place the item. Open, reached through
 * Interact, works only while openable. It plays the open animation, gives the item to the player,
 * autosaves and hides the shell objects. OnDestroy removes the listeners added in Start.
 */
using UnityEngine;
using NaughtyAttributes;
using UnityEngine.Serialization;

public class TreasureChest : InteractableEntity
{
    public Animator anim;

    [Label("Item Parent")]
    [InfoBox("Place your item object as a child of this transform")]
    public GameObject itemHolder;

    [ReadOnly]
    public Item item;

    public bool openable = false;

    public SaveStateKillableEntity saveState;

    public GameObject[] hideIfShell;

    public GameObject shell;

    public override bool interactable { get => openable; }

    public override void Start()
    {
        // saveState may be null. Every step that uses it later checks for that first.
        saveState = GetComponentInParent<SaveStateKillableEntity>();
        foreach (GameObject h in hideIfShell)
        {
            h.SetActive(false);
        }

        item = itemHolder.GetComponentInChildren<Item>();
        // For example, an item named "Key" gives "ITEM - Key", and a missing item gives "ITEM - ".
        gameObject.name = "ITEM - " + (item != null ? item.itemName : null);

        if(item == null)
        {
            Debug.LogError("Null item detected (unintentional) in " + name, gameObject);
            enabled = false;
        }

        if(shell!=null)
        {
            shell.SetActive(false);
        }

        base.Start();

        if(openable)
        {
            // The chest jumps straight to its opened pose, and the item object is hidden.
            item.gameObject.SetActive(false);
            anim.SetInteger("Open", 1);
            anim.SetTrigger("AlreadyOpened");
        }
        else
        {

            if (saveState != null)
            {
                if (saveState.saveProgress.progressIfLessThanEqualsProgressGoal.idSuccess)
                {
                    SwapInShell(); // needed to check item stuff vvv
                }
                else
                {
                    // The item check is deferred until the ProgressListener on that goal reports a
                    // result.
                    saveState.saveProgress.progressIfLessThanEqualsProgressGoal.AddComponentIfNotNull<ProgressListener>().OnProgressResult.AddListener(LazyItemCheckRoutine);
                }
                // PlaceItem runs whenever the equals-goal listener reports a result, whatever the
                // openable state.
                saveState.saveProgress.progressIfEqualsProgressGoal.AddComponentIfNotNull<ProgressListener>().OnProgressResult.AddListener(PlaceItem);
                
            }

        }

    }

    public void OnDestroy()
    {
        if (saveState != null)
        {
            // The listeners are removed from the same goal objects they were added to in Start.
            saveState.saveProgress.progressIfLessThanEqualsProgressGoal.AddComponentIfNotNull<ProgressListener>().OnProgressResult.RemoveListener(LazyItemCheckRoutine);
            saveState.saveProgress.progressIfEqualsProgressGoal.AddComponentIfNotNull<ProgressListener>().OnProgressResult.RemoveListener(PlaceItem);
        }
    }

    /// <summary>
    /// Since most chests will be in a character entity that doesn't exist before game manager
    /// </summary>
    public void LazyItemCheckRoutine(ProgressData data = null)
    {
        // Every inventory slot whose name equals the item's name triggers an autosave, so two
        // matching slots save twice.
        foreach (InventoryData.InventorySlot d in CrabFile.current.inventoryData.inventory)
        {
            if (d.name == item.itemName)
            {
                saveState.OnAutoSave();
            }
        }
    }

    public override void Interact()
    {
        base.Interact();

        Open();
    }


    public void Open()
    {
        if (openable)
        {

            anim.SetInteger("Open", 1);
            // The item is placed before the autosave runs.
            PlaceItem();

            if (saveState != null)
            {
                saveState.OnAutoSave();
                foreach (GameObject g in hideIfShell)
                {
                    g.SetActive(false);
                }
            }
        }

    }

    public void SwapInShell()
    {
        foreach (GameObject h in hideIfShell)
        {
            h.SetActive(true);
        }
        // With the component disabled and openable cleared, the chest is no longer interactable
        // and Open does nothing.
        itemHolder.SetActive(false);
        shell.SetActive(true);
        enabled = false;
        openable = false;
    }

    /// <summary>
    /// adds item from item set to the player
    /// </summary>
    public void PlaceItem()
    {
        item.ObtainItem();

        // The notification is shown only when a save state exists and has not already run, so
        // chests without a saveState never show it.
        if (saveState != null && !saveState.alreadyExecuted)
        {
            item.ShowNotification();
        }
        
        //^ must be after obtain item so that item set can tell what to show

    }

}
