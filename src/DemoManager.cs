/*
 * Runs the demo-mode flow: a scripted intro on the first start, a death sequence that sends the
 * player back to a checkpoint, voice snippets played one after another from a queue, and quitting
 * at the end. Awake stores the component in the static instance. The static RestartDemo and
 * SoftReset and the death routine all go through that instance, so it must exist before they are
 * called. Start hooks PlayerDied to the game's death event and OnDestroy unhooks it. Static fields
 * keep their values across scene reloads, which stops the intro from replaying and lets deathCount
 * and playedClips build up.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Cinemachine;

using UnityEngine.Rendering.PostProcessing;
using YarnClasses;
using FMOD.Studio;
using FMODUnity;
using NaughtyAttributes;
using DG.Tweening;
using Hashes;

public class DemoManager : MonoBehaviour
{
    public bool playDavid;
    public bool skipIntro;
    public DemoDialogueSnippet[] dialogueSnippets;

    public static DemoManager instance;
    [SerializeField]
    public List<DemoDialogueSnippet> queuedSnippets = new List<DemoDialogueSnippet>();
    /// <summary>
    /// Clip indices in the order they were played; PlaySnippetsRoutine reads the last entry, and -1
    /// is appended as a marker once the replay clip is seen.
    /// </summary>
    public static List<int> playedClips = new List<int>();
    [HideInInspector]
    public static Vector3 respawnPoint = Vector3.zero;

    public Checkpoint[] respawns;
    /// <summary>
    /// Index into respawns used by RestartDemo; it must stay within the array, and a hard SoftReset
    /// sets it back to 0.
    /// </summary>
    public int currentRespawnIndex = 0;
    /// <summary>
    /// Suffix of the game-over event path; after each death it is advanced with AddWrap(1, 0, 2).
    /// </summary>
    public int deathClipIndex;

    /// <summary>
    /// Most recently started snippet instance; PlaySnippetsRoutine polls its playback state and
    /// StopAllAudio stops it with a fade-out.
    /// </summary>
    public EventInstance currentDavidInstance;
    /// <summary>
    /// StopAllAudio clears the queue and stops the current instance only when this is non-null.
    /// </summary>
    public Coroutine currentSnippetsRoutine;

    [Required]
    public Animator introAnimation;
    public Transform introAnimationCam;
    /// <summary>
    /// Static, so once the intro has run it is skipped for the rest of the run, even when the scene
    /// reloads.
    /// </summary>
    public static bool playedIntro = false;
    public static int deathCount;

    public void Awake()
    {
        // If several exist, the last one to wake is the one the static members use.
        instance = this;
    }

    /// <summary>
    /// Unity runs this as a coroutine. The intro runs only with demo mode on, skipIntro off and no
    /// earlier intro; otherwise Start only subscribes to the death event.
    /// </summary>
    public IEnumerator Start()
    {
        GameManager.events.OnPlayerDied += PlayerDied;
        if (OptionsManager.instance.demoModeEnabled && !skipIntro && !playedIntro)
        {
            introAnimation.gameObject.SetActive(true);
            Player.isControllable = false;
            // Set before the first yield, so reloading during the intro does not start it again.
            playedIntro = true;

            yield return new WaitForFixedUpdate(); // Need to wait here for the camera to be active

            // Copy the gameplay camera's pose onto the intro camera so the view does not jump when
            // the gameplay camera is switched off.
            introAnimationCam.transform.position = CameraController.instance.transform.position;
            introAnimationCam.transform.rotation = CameraController.instance.transform.rotation;

            CameraController.instance.gameObject.SetActive(false);

            yield return new WaitForSeconds(0.5f);

            introAnimation.SetBool("deactivated", true);

            // Free camera
            introAnimation.enabled = false;
            yield return new WaitForSeconds(1);
            
            introAnimationCam.transform.position = Vector3.Lerp(introAnimationCam.transform.position, CameraController.instance.transform.position, 5 * Time.deltaTime);
            introAnimationCam.transform.rotation = Quaternion.Lerp(introAnimationCam.transform.rotation, CameraController.instance.transform.rotation, 5 * Time.deltaTime);

            yield return new WaitForSeconds(0.5f);

            // Destroyed two seconds from now rather than at once, while the script carries on.
            Destroy(introAnimation.gameObject, 2);

            CameraController.instance.gameObject.SetActive(true);

            // These two waits add up to 3.5 seconds before the HUD appears.
            yield return new WaitForSeconds(1.5f);

            yield return new WaitForSeconds(2f);

            GUIManager.instance.HUD.transform.gameObject.SetActive(true);

            // Iterating a Transform visits only direct children; each gets alpha 0 and its fade
            // and toggle components disabled, so the HUD is on but invisible until groups are
            // revealed below.
            foreach (Transform child in GUIManager.instance.HUD.transform)
            {
                if(child.TryGetComponent(out CanvasGroup group)) group.alpha = 0;
                if (child.TryGetComponent(out CanvasGroupFadeEnabler enabler)) enabler.enabled = false;
                if(child.TryGetComponent(out CanvasGroupToggle toggle)) toggle.enabled = false;
            }

            // GameObject.Find returns only active objects and null otherwise, so these named
            // objects must be active in the scene or the chained calls throw; the true argument
            // also reaches colliders on inactive children.
            foreach (Collider entity in GameObject.Find("BattleFast1 (1)").GetComponentsInChildren<Collider>(true))
            {
                entity.enabled = false;
            }

            GameObject.Find("FungalLocusts").transform.Find("FungalLocust Animated").transform.Find("Root").gameObject.SetActive(true);
            
            yield return new WaitForSeconds(0.5f);

            GUIManager.instance.tutorialPopup.gameObject.SetActive(true);
            // Player focus and camera both aim at the BigCrystal under that object for the
            // three-second wait; the override is cleared further down before control returns.
            Player.instance.focusTarget = GameObject.Find("BattleFast1 (1)").GetComponentInChildren<BigCrystal>();
            CameraController.instance.targetOverride = GameObject.Find("BattleFast1 (1)").GetComponentInChildren<BigCrystal>().transform;

            yield return new WaitForSeconds(3);

            // HUD groups are picked by hierarchy order: GetComponentsInChildren includes the HUD
            // object's own component and, without true, skips inactive objects, so activating,
            // adding or reordering HUD children changes which group each index hits.
            GUIManager.instance.HUD.transform.GetComponentInChildren<CanvasGroup>().SetHidden();
            GUIManager.instance.HUD.transform.Find("MapHUDMask").GetComponentInChildren<CanvasGroup>().SetHidden();
            GUIManager.instance.HUD.transform.Find("Lightning Crossfade").GetComponentInChildren<CanvasGroup>().SetHidden();
            GUIManager.instance.HUD.transform.GetComponentsInChildren<CanvasGroup>()[0].SetHidden(); // Checkpoint Indicator

            CameraController.instance.targetOverride = null;
            Player.isControllable = true;

            yield return new WaitForSeconds(5.5f);

            GUIManager.instance.HUD.transform.GetComponentsInChildren<CanvasGroup>()[1].SetHidden(); // New Area Notif
            // This call passes true and so also counts inactive groups, unlike the lookups around
            // it.
            GUIManager.instance.HUD.transform.GetComponentsInChildren<CanvasGroup>(true)[2].SetHidden(); // M Key

            Time.timeScale = 1;

            Cursor.lockState = CursorLockMode.Locked;

            DialogueBox.forceNextQueueOnAllConcurrentMessagesFinish = true;
            DialogueBox.AddConcurrentDialogueMessage("(Clear out this room so you can raise the bridge and continue.)");

            DialogueBox.ForceQueueHideAll();

            // Wait frame by frame until the dialogue box stops typing the hint, then hide the
            // remaining tutorial notifications.
            while (DialogueBox.IsCurrentlyTyping())
            {
                yield return new WaitForEndOfFrame();
            }

            Cursor.lockState = CursorLockMode.Locked;

            Time.timeScale = 1;

            yield return new WaitForEndOfFrame();
          
            GUIManager.instance.HUD.transform.GetComponentsInChildren<CanvasGroup>()[2].SetHidden(); // Lock-On Notif
            GUIManager.instance.HUD.transform.GetComponentsInChildren<CanvasGroup>()[3].SetHidden(); // Eliminate Notif
            GUIManager.instance.HUD.transform.GetComponentsInChildren<CanvasGroup>()[4].SetHidden(); // Net Notif
        }
    }

    public void OnDestroy()
    {
        // The death event is reached through GameManager, so unsubscribing is skipped once its
        // instance is gone.
        if (GameManager.instance != null)
            GameManager.events.OnPlayerDied -= PlayerDied;
    }

    public void Update()
    {

    }

    public void PlayerDied()
    {
        deathCount++;
        // The count rises even outside demo mode, where the routine does nothing.
        StartCoroutine(PlayerDiedRoutine());
    }

    public IEnumerator PlayerDiedRoutine()
    {
        if (OptionsManager.instance.demoModeEnabled)
        {
            CameraController.instance.gameObject.SetActive(false);

            AudioManager.StartAreaMusic("PossibleSuccess");
            AudioManager.PlayOneShot("event:/Dialogue/Friendly NPCs/David/Game Over/GameOver__" + deathClipIndex);
            deathClipIndex = deathClipIndex.AddWrap(1, 0, 2);

            // Passing true lets this find a renderer on an inactive child; the first one found is
            // the one switched on.
            MeshRenderer r = Player.instance.GetComponentInChildren<MeshRenderer>(true);
            r.gameObject.SetActive(true);

            // The getter always returns 0, so the shader value starts at 0 and reaches 7 over 4
            // seconds.
            DOTween.To(() => 0f, (x) => r.material.SetFloat("_RampTiling", x), 7, 4);
            // A 0.1-unit rise spread over 400 seconds; only its start happens before the restart
            // 10 seconds later.
            DOTween.To(() => Player.instance.transform.position, (x) => Player.instance.transform.position = x, new Vector3(Player.instance.transform.position.x, Player.instance.transform.position.y + 0.1f, Player.instance.transform.position.z), 400);

            yield return new WaitForSeconds(10);

            // Snippets queued before the death are dropped so none carry over past the respawn.
            instance.queuedSnippets.Clear();

            RestartDemo();
        }
    }

    public void QueueDialogueSnippet(int index, bool force = false)
    {
    }

    public void StopAllAudio()
    {
        if (currentSnippetsRoutine != null)
        {
            instance.queuedSnippets.Clear();
            StopCoroutine(currentSnippetsRoutine);
            // isValid guards against an instance that was never created or has already been
            // released.
            if (currentDavidInstance.isValid()) currentDavidInstance.stop(STOP_MODE.ALLOWFADEOUT);
        }
        
        // These two events are stopped whether or not a snippet routine was running.
        AudioManager.StopEvent("event:/Dialogue/Friendly NPCs/David/Intro/DavidIntroSequence");
        AudioManager.StopEvent("event:/Dialogue/Friendly NPCs/David/No D-Pad/Direction1");
    }

    public void PlaySnippet(DemoDialogueSnippet snippet)
    {
        Debug.Log("Playing David Snippet: " + snippet.name);

        EventInstance newDavidInstance = AudioManager.CreateInstance(snippet.davidAudioName);

        // The new instance is shared with PlayerDialogueDisplay and becomes the one
        // PlaySnippetsRoutine waits on.
        currentDavidInstance = newDavidInstance;
        PlayerDialogueDisplay.instance.currentDavidInstance = newDavidInstance;

        currentDavidInstance.start();
    }

    /// <summary>
    /// Plays queued snippets one at a time, each until its instance stops, only in demo mode and
    /// only with something queued.
    /// </summary>
    public IEnumerator PlaySnippetsRoutine()
    {
        if (OptionsManager.instance.demoModeEnabled && queuedSnippets.Count > 0)
        {
            int loopIndexer = 0;
            int target = queuedSnippets.Count;
            // Runs at most as many times as there were snippets at the start and ends early if the
            // queue empties: with three queued, i goes 3, 2, 1, and snippets added meanwhile wait
            // for a later run.
            for (int i = target; i > 0 && queuedSnippets.Count > 0; i--)
            {
                // After the replay clip, the queue is replaced and a fresh run of this routine
                // takes over; the appended -1 means the last entry is no longer 6, so the new run
                // does not branch here again straight away.
                if (playedClips.Count > 0 && playedClips[playedClips.Count-1] == 6) // The replay clip
                {
                    playedClips.Add(-1);
                    queuedSnippets.Clear();
                    switch (loopIndexer)
                    {
                        case 0:
                            QueueDialogueSnippet(6);
                            break;
                            
                        case 1:
                            QueueDialogueSnippet(7);
                            break;
                    }
                    loopIndexer++;
                    target++;
                    StartCoroutine(PlaySnippetsRoutine());

                    yield break;
                }

                PlaySnippet(queuedSnippets[0]);
                playedClips.Add(queuedSnippets[0].clipIndex);
                // Removing the front only after recording it keeps queuedSnippets[0] as the next
                // snippet to play.
                queuedSnippets.RemoveRange(0, 1);

                while (currentDavidInstance.isValid() && currentDavidInstance.getPlaybackState(out PLAYBACK_STATE snippetState) == FMOD.RESULT.OK && snippetState != PLAYBACK_STATE.STOPPED) yield return null;

                // The wait above ends once the instance is invalid, its state can't be read, or it
                // has stopped; this end-of-frame wait then separates consecutive snippets.
                yield return new WaitForEndOfFrame();
            }yield return new WaitForEndOfFrame();
        }
    }

    public static void RestartDemo()
    {
        // Sends the player to the checkpoint at currentRespawnIndex through the stored instance.
        instance.respawns[instance.currentRespawnIndex].SetPlayerToCheckpoint();
    }

    // Back to the last checkpoint, or to the demo's end once it is over; a hard reset goes back to the first checkpoint
    public static void SoftReset(bool hard, bool toEndScreen)
    {
        // toEndScreen takes precedence over hard: the demo ends and the respawn index is left as
        // it is.
        if (toEndScreen)
        {
            instance.EndDemo();
            return;
        }
        if (hard) instance.currentRespawnIndex = 0;
        RestartDemo();
    }

    public void EndDemo()
    {
        StartCoroutine(EndDemoRoutine());
    }

    public IEnumerator EndDemoRoutine()
    {
        // Queues snippet 11 and takes control away, then quits two seconds later; Application.Quit
        // has no effect in the editor.
        QueueDialogueSnippet(11, true);
        Player.isControllable = false;

        yield return new WaitForSeconds(2);

        Application.Quit();
    }
}
