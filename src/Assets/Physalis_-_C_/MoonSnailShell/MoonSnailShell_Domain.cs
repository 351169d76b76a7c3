/*
 * A shell that can be interacted with only while active; interacting while it is inactive
 * completes the reader's trigger if needed and runs this class's own activation instead of
 * resting. That activation plays the transition, collects trackCollectable once while the reader
 * data is incomplete, shows the cutscene or snaps the camera, spawns the player and, unless
 * skipped, starts a start conversation and sets a dialogue flag. The reader is marked read only
 * later, in OnShellEnterEnd. Once active, interaction falls through to the base rest behaviour.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using NaughtyAttributes;
using Cinemachine;
using UnityEngine.SceneManagement;
using UnityEngine.Events;

using UnityEngine.Serialization;
public class MoonSnailShell_Domain : MoonSnailShell
{
    [FormerlySerializedAs("fallbackData")]
    public MSSCollectable fallbackCollectable;
    // Collected the first time this shell activates
    public Collectable trackCollectable;

    public override bool interactable
    {
        get
        {
            return active;
        }
    }
    public override bool active
    {
        get
        {
            return base.active;
        }
    }

    public override void Interact()
    {
        if (active == false)
        {
            // The trigger is finished only when the reader's data is not yet complete.
            if (reader.DataComplete == false)
                reader.FinishTrigger();

            StartCoroutine(ActivateRoutine());
        }
        else
        {
            base.Interact();
        }
    }

    /// <summary>
    /// Spawns from script only when the shell is already active.
    /// </summary>
    public void SpawnFromScript()
    {
        if (active == true)
            StartCoroutine(ActivateRoutine());
    }

    public override IEnumerator ActivateRoutine(bool skipAnimation = false)
    {

        if (skipAnimation == false)
        {
            // In demo mode, with a player present, the non-skipped activation also spawns at the
            // Cloud domain spawn point.
            if (OptionsManager.instance.demoModeEnabled)
            {
                if (Player.instance != null)
                {
                    var firstShardSpawn = DomainSpawn.GetDomainSpawnAt(DomainSpawn.SpawnDomain.Cloud);
                    firstShardSpawn.Spawn(this);
                }
            }
        }

        anim.Play("shellTransition");
        FmodManager.DoOneShot(FMODEvents.instance.enterMSSShell, gameObject);

        if (reader.DataComplete == false)
        {
            if (trackCollectable != null)
            {
                trackCollectable.Collect();
            }
        }

        if (skipAnimation)
        {
            SnapCamera();
        }
        else
        {
            CameraController.instance.AddCutscene(loadInCameraTransform, 4f, 0f, 0f, false, null);

            // Waits 1 second after adding the 4-second cutscene before spawning the player.
            yield return new WaitForSeconds(1f);
        }

        SpawnPlayer();

        // Creates the dialogue flag reader on first use, keyed by "StartedDialogue" plus the
        // collectable ID.
        if (reader.trackReader == null)
        {
            reader.trackReader = new PersistenceManager.SetBoolReader("StartedDialogue" + mssCollectable.ID);
        }

        if (skipAnimation == false)
        {
            // Looks for a conversation named after the collectable and falls back to the generic
            // domain start conversation.
            Conversation startConvo = Resources.Load<Conversation>("ShellBiz/ShellConversation_Domain_Start_" + mssCollectable.collectableName);

            if (startConvo == null)
            {
                startConvo = Resources.Load<Conversation>("ShellBiz/ShellConversation_Domain_Start");
            }
            DiegeticUIDisplay.instance.StartChaptDialogue(startConvo, 0);

            reader.trackReader.Set();
        }
    }

    public override void OnShellEnterEnd()
    {
        CameraController.instance.CutsceneComplete(true, 1f);

        reader.Read();

        if (DiegeticUIDisplay.instance != null)
            DiegeticUIDisplay.instance.StartChaptDialogue(DiegeticUIDisplay.instance.firstScript, 0);

    }

    /// <summary>
    /// Parents the player and its view to the shell, resets the shell's scale, spawns the popup
    /// particle at the shell, detaches both and destroys the shell object.
    /// </summary>
    public IEnumerator ShelleportPopUp()
    {
        Transform p = Player.instance.transform;
        Transform v = Player.instance.pv.transform;

        GameObject particle = Resources.Load<GameObject>("ShellBiz/ShelleportPopUp");

        p.parent = transform;
        v.parent = transform;

        transform.localScale = Vector3.one;

        GameObject instance = Instantiate(particle);
        instance.transform.position = gameObject.transform.position;

        p.parent = null;
        v.parent = null;
        UnityEngine.Object.Destroy(gameObject);
        yield return new WaitForSeconds(5f);

        instance.GetComponent<ParticleSystem>().Stop();
        yield return null;

        Destroy(instance.gameObject);


    }
}
