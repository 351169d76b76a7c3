/*
 * Puts the player into an emote. Interact moves the player onto this object with stateName when
 * snapPosition is set, fires clipName unless isEndless, then gives the animator a random
 * animOffset between 0 and 1. NeedsUpdate follows the player's canEndEmote flag. ForceCanEndEmote
 * sets that flag after one second. EnsurePosition repeats the move after 0.01 s.
 */
using System.Collections;
using UnityEngine;
using NaughtyAttributes;
using MEC;
using System;

public class EmoteInteractable : InteractableEntity
{
    public string stateName;
    public string clipName;

    public Transform snapTransform;

    public bool isEndless;
    [ReadOnly]
    public float waitTime;
    public bool snapPosition = true;
    public bool petting;
    public bool isBench;

    public override bool isEmoteInteractable { get { return true; } }

    public override bool NeedsUpdate
    {
        get
        {
            return PlayerCombatData.GetData(Player.instance).canEndEmote;
        }
    }

    public override void OnEnable()
    {
        base.OnEnable();
        // Turns the shared context prompt on each time this component is enabled.
        GUIManager.instance.contextPrompt.gameObject.SetActive(true);
    }

    #region Animation
    public override void Interact()
    {
        base.Interact();
        Animate();
        view.anim.GetComponent<Animator>().SetFloat("animOffset", UnityEngine.Random.Range(0f, 1f));
    }

    public virtual void AnimationEnd()
    {
        view.anim.gameObject.SetActive(false);
    }

    public virtual void Animate()
    {
        if (snapPosition) Player.instance.MoveToPosition(transform.position, stateName, 10f);
        // Endless emotes rely on the state given to MoveToPosition; they fire no trigger.
        if (!isEndless) view.anim.SetTrigger(clipName);
    }

    public IEnumerator ForceCanEndEmote() {
        yield return new WaitForSeconds(1);
        PlayerCombatData.GetData(Player.instance).canEndEmote = true;
    }
    #endregion

    public IEnumerator EnsurePosition() {
        yield return new WaitForSeconds(.01f);
        Player.instance.MoveToPosition(transform.position, stateName, 10f);
    }
}
