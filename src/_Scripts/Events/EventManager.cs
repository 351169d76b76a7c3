using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// Event manager takes in events fired from other classes and rebroadcasts them to whoever cares about 
// them. The idea here is to give game classes like enemy, player, shell and any other kind of functional
// classes a central location to which they can broadcast their events.
//
// That way, other gameplay classes don't have to care about other gameplay classes, and are free to pass
// whatever messages they want and to subscribe to whatever messages they need. The message passing is 
// centralized to EventManager.

// THE RULES:
//    1. Use delegates and events for this stuff.
//    2. If you need to create a new type of event, you need to do 4 steps.
//        1. Create the "delegate" first, nice and obvious to know which one you're using ("EnemyDel", etc.)
// 		  2. Then, create a new delegate and call it "On[Something]", where something is a noun or verb
//			 that qualifies what this event pertains to. ("OnDialogueStarted", "OnUmamiRegen")
//		  3. After we're done creating the delegate, we need to create a public method to pass messages 
//			 in to this class. This is always called Trigger[x], where x is that same noun or verb from
//			 the delegate. ("TriggerDialogueStarted", "TriggerUmamiRegen").
//		  4. With those three steps done, we can create that method and have it take exactly 1 parameter,
// 			 which is the class of event we want to send. These events are all in the "CustomEvents" folder.
//			 I try to keep each method/delegate to having one parameter.
public class EventManager : MonoBehaviour
{
	/// <summary>
	/// Set only in Awake, so instance is null until the first EventManager has woken.
	/// </summary>
	public static EventManager instance; // this is the singleton pattern

	////////////////////////////////
	// SECTION: delegates, methods and other special system messages
	// this section is for core or critical messages that don't fit in the other sections

	// I use System.Action for delegates that don't take parameters
	public Action OnPlayerDied; // when the player dies, this happens instead of needing an accessor method since the player is a persistent object
	public Action OnPlayerRespawned; // this one too for that matter
	public Action OnPlayerCreated;
	/// <summary>
	/// Starting from an empty delegate lets this be invoked without a null check. Being a public
	/// field rather than an event, outside code can also invoke it or replace all subscribers with
	/// "=".
	/// </summary>
	public Action<bool> OnGodmodeToggle = delegate { };
	/// <summary>
	/// Static, so subscribers stay attached across scene loads and are not tied to the singleton
	/// instance.
	/// </summary>
	public static Action e_EnteringGameScene, e_ExitingGameScene;
	public static Action<string> onGameEvent; // A story event, named by whoever raised it (e.g. an NPC's speakerID)
	public Action<float> OnCrabHit = delegate { };
	/// <summary>
	/// resumed and paused are passed as separate flags; listeners read both by name.
	/// </summary>
	public Action<(bool resumed, bool paused)> OnPauseToggle;
	public Action onShowActivatableState, onHideActivatableState;

	/// <summary>
	/// The first EventManager to wake claims the singleton slot and survives scene loads. Any later
	/// one destroys its whole GameObject, including other components on it. Code that runs before
	/// the first Awake sees instance as null.
	/// </summary>
	public void Awake() {
		if(instance != null) { // if an instance of this class already exists
			GameObject.Destroy(gameObject); // delete this one & move to the target scene
		} else { // otherwise
			instance = this; // claim this as its own spot in memory
			DontDestroyOnLoad(gameObject); // and don't destroy this object when loading into a secondary scnee
		}
	}

	// Listeners of an event by its class (e.g. PhaseEvent): TriggerEvent passes the event to each of them
	static readonly Dictionary<Type, Delegate> listeners = new Dictionary<Type, Delegate>();

	/// <summary>
	/// Delegate.Combine treats a missing or null entry as empty, so the first listener for a type
	/// becomes the whole chain. Adding the same listener twice makes it run twice per TriggerEvent.
	/// </summary>
	public static void StartListening<T>(Action<T> listener)
	{
		listeners[typeof(T)] = Delegate.Combine(listeners.GetValueOrDefault(typeof(T)), listener);
	}

	public static void StopListening<T>(Action<T> listener)
	{
		// Delegate.Remove drops only the last matching occurrence and leaves the chain unchanged
		// if the listener is absent. Removing the last one stores null under the key rather than
		// deleting the key, which TriggerEvent handles like a missing key.
		listeners[typeof(T)] = Delegate.Remove(listeners.GetValueOrDefault(typeof(T)), listener);
	}

	/// <summary>
	/// Lookup is by the compile-time T, not the runtime type of e. So
	/// TriggerEvent&lt;Base&gt;(derived) reaches only Action&lt;Base&gt; listeners, and listeners
	/// of the derived type are skipped.
	/// </summary>
	public static void TriggerEvent<T>(T e)
	{
		(listeners.GetValueOrDefault(typeof(T)) as Action<T>)?.Invoke(e);
	}

	// I use System.Action for messages that don't take any parameters so it's really easy to do so without creating a procedure

	public void PlayerDied() {
		// Invoking a delegate with no subscribers throws NullReferenceException, hence the check
		// in every Trigger method.
		if (OnPlayerDied != null) { // no subscribers? no trigger from me
			OnPlayerDied();
		}
	}

	public void PlayerRespawned() {
		if (OnPlayerRespawned != null) {
			OnPlayerRespawned();
		}
	}

	////////////////////////////////
	// SECTION: Combat
	// this section is for all our messages related to damage and blocking
	
	public delegate void HitEventDel(HitEvent e);
	/// <summary>
	/// Declared as an event, so only this class can raise it. Other classes must go through the
	/// Trigger method.
	/// </summary>
	public event HitEventDel OnHitCreated;

	public void TriggerHitCreated(HitEvent e) {
		if (OnHitCreated != null) {
			OnHitCreated(e);
		}
	}

	public event HitEventDel OnEntityHit;

	public void TriggerEntityHit(HitEvent e) {
		if (OnEntityHit != null) {
			OnEntityHit(e);
		}
	}

	public event HitEventDel OnEntityKilled;

	public void TriggerEntityKilled(HitEvent e) {
		if (OnEntityKilled != null) {
			OnEntityKilled(e);
		}
	}

	////////////////////////////////
	// SECTION: Misc gameplay
	// this section is for miscellaneous events involving gameplay that doesn't fit into combat

	public delegate void EntityDel(Entity e);
	public event EntityDel OnEntityDiedVisually;

	public void TriggerEntityDiedVisually(Entity e) {
		if(OnEntityDiedVisually != null) {
			OnEntityDiedVisually(e);
		}
	}

	public event EntityDel OnEntityDestroyedFromSave;

	public void TriggerEntityDestroyedFromSave(Entity e) {
		if(OnEntityDestroyedFromSave != null) {
			OnEntityDestroyedFromSave(e);
		}
	}

	public delegate void EnemyDel(Enemy e);
	public event EnemyDel OnEnemyAggroed;

	public void TriggerEnemyAggroed(Enemy e) {
		if (OnEnemyAggroed != null) {
			OnEnemyAggroed(e);
		}
	}

	// An enemy's hitbox struck another enemy; the attacker is passed
	public UnityEngine.Events.UnityEvent<Enemy> onEnemyHitAnother = new UnityEngine.Events.UnityEvent<Enemy>();

	public delegate void UmamiRegenDel(UmamiRegenEvent e);
	public event UmamiRegenDel OnUmamiRegen;

	public void TriggerUmamiRegen(UmamiRegenEvent e) {
		if (OnUmamiRegen != null) {
			OnUmamiRegen(e);
		}
	}

	public delegate void CrabDel();
	public event CrabDel OnDialogueStarted;

	public void TriggerDialogueStarted() {
		if(OnDialogueStarted != null) {
			OnDialogueStarted();
		}
	}

	public event CrabDel OnDialogueEnded;

	public void TriggerDialogueEnded() {
		if(OnDialogueEnded != null) {
			OnDialogueEnded();
		}
	}

	public delegate void CutsceneDel(CutsceneContent content);
	public event CutsceneDel OnCutsceneStarted;

	public void TriggerCutsceneStarted(CutsceneContent content) {
		if(OnCutsceneStarted != null) {
			OnCutsceneStarted(content);
		}
	}

	public event CutsceneDel OnCutsceneEnded;

	public void TriggerCutsceneEnded(CutsceneContent content) {
		if(OnCutsceneEnded != null) {
			OnCutsceneEnded(content);
		}
	}

	public event CrabDel OnCutsceneSkipped;

	public void TriggerCutsceneSkipped() {
		if(OnCutsceneSkipped != null) {
			OnCutsceneSkipped();
		}
	}

	public event CrabDel OnPlayerChargeAttacked;

	public void TriggerPlayerChargeAttacked() {
		if(OnPlayerChargeAttacked != null) {
			OnPlayerChargeAttacked();
		}
	}

	public event CutsceneDel OnCutsceneDialogueProgressed;

	public void TriggerCutsceneDialogueProgressed(CutsceneContent content) {
		if(OnCutsceneDialogueProgressed != null) {
			OnCutsceneDialogueProgressed(content);
		}
	}

	public delegate void ShellAbilityDel(TechHolder.ShellTech shellTech);
	public event ShellAbilityDel OnShellAbilityUsed;

	public void TriggerShellAbilityUsed(TechHolder.ShellTech shellTech) {
		if(OnShellAbilityUsed != null) {
			OnShellAbilityUsed(shellTech);
		}
	}

	public event CrabDel OnReachedFirstShell;

	public void TriggerReachedFirstShell() {
		// The progress flag is written before listeners run, so they already see GotFirstShell
		// set. It is written even with no subscribers, and only while a save file is loaded.
		if (CrabFile.current != null) SaveDataMgr.SetProgress(ProgressData.ShallowsProgress.GotFirstShell, true);
		if (OnReachedFirstShell != null) {
			OnReachedFirstShell();
		}
	}

	public event CrabDel OnUmamiTechniqueUsed;

	public void TriggerUmamiTechniqueUsed() {
		if(OnUmamiTechniqueUsed != null) {
			OnUmamiTechniqueUsed();
		}
	}

	public event EnemyDel OnEnemyAttacked;

	public void TriggerEnemyAttacked(Enemy e) {
		if (OnEnemyAttacked != null) {
			OnEnemyAttacked(e);
		}
	}

	public delegate void AIStateDel(AIState state);
	public event AIStateDel OnStateEntered;

	public void TriggerStateEntered(AIState state) {
		if (OnStateEntered != null) {
			OnStateEntered(state);
		}
	}
	
	public event AIStateDel OnStateExited;

	public void TriggerStateExited(AIState state) {
		if (OnStateExited != null) {
			OnStateExited(state);
		}
	}

	public delegate void ShellEquippedDel(Shell shell);
	public event ShellEquippedDel OnShellEquipped;

	public void TriggerShellEquipped(Shell shell) {
		if(OnShellEquipped != null) {
			OnShellEquipped(shell);
		}
	}

	public event CrabDel OnDialogueAdvanced;

	public void TriggerDialogueAdvanced() {
		if(OnDialogueAdvanced != null) {
			OnDialogueAdvanced();
		}
	}

	public delegate void AirPocketDel(bool inAirPocket);
	public event AirPocketDel OnAirPocket;

	public void TriggerAirPocket(bool inAirPocket) {
		if(OnAirPocket != null) {
			OnAirPocket(inAirPocket);
		}
	}

	public delegate void ProgressCheck(ProgressData progressData);
	public event ProgressCheck OnProgressCheck;

	public void CheckProgress() {
		if (OnProgressCheck != null) {
			// Listeners always receive null here and must not dereference the argument. The call
			// is only a signal to re-check progress.
			OnProgressCheck(null);
		}
	}

	public delegate void UnlockCheck(UnlockableData unlockData);
	public event UnlockCheck OnUnlockCheck;

	public void CheckUnlocks() {
		if (OnUnlockCheck != null) {
			// Same as CheckProgress: the argument is always null.
			OnUnlockCheck(null);
		}
	}

	public event CrabDel OnSceneLoadingStart;

	public void SceneLoadStart() {
		if (OnSceneLoadingStart != null) {
			OnSceneLoadingStart();
		}
	}

	public event CrabDel OnSceneLoadingComplete;

	public void SceneLoadingIsComplete() {
		if (OnSceneLoadingComplete != null) {
			OnSceneLoadingComplete();
		}
	}

	public event CrabDel OnLevelLoadingComplete;
	public void LevelLoadingIsComplete() {
		if (OnLevelLoadingComplete != null) {
			OnLevelLoadingComplete();
		}
	}

	public event CrabDel OnReload;
	public void Reload() {
		if (OnReload != null) {
			OnReload();
		}
	}

	public event CrabDel OnPlayerJumped;
	public void TriggerPlayerJumped() {
		if(OnPlayerJumped != null) {
			OnPlayerJumped();
		}
	}

	public event CrabDel OnReturnToTitle;
	public void TriggerReturnToTitle() {
		if(OnReturnToTitle != null) {
			OnReturnToTitle();
		}
	}

	public delegate void MSSDel(MoonSnailShell shell);
	public event MSSDel OnEnteredMoonShell;

	public void TriggerEnteredMoonShell(MoonSnailShell shell) {
		if(OnEnteredMoonShell != null) {
			OnEnteredMoonShell(shell);
		}
	}

	public event MSSDel OnExitedMoonShell;

	public void TriggerExitedMoonShell(MoonSnailShell shell) {
		if (OnExitedMoonShell != null) {
			OnExitedMoonShell(shell);
		}
	}

	public delegate void EntityFished(Entity e);
	public event EntityFished OnEntityFished;

	public void TriggerEntityFished(Entity e) {
		if (OnEntityFished != null) {
			OnEntityFished(e);
		}
	}

	public delegate void LanguageChangedDel();
	public event LanguageChangedDel OnLanguageChanged;

	public void LanguageChanged() {
		if(OnLanguageChanged != null) {
			OnLanguageChanged();
		}
	}

	public delegate void PlatformChangedDel();
	public event PlatformChangedDel OnPlatformChanged;

	public void PlatformChanged() {
		if(OnPlatformChanged != null) {
			OnPlatformChanged();
		}
	}

	public event CrabDel OnAreaMusicStopped;
	
	public void TriggerAreaMusicStopped() {
		if(OnAreaMusicStopped != null) {
			OnAreaMusicStopped();
		}
	}

	public event CrabDel OnAreaMusicStarted;

	public void TriggerAreaMusicStarted() {
		if(OnAreaMusicStarted != null) {
			OnAreaMusicStarted();
		}
	}

	public delegate void AreaZoneDel(AreaZone zone);
	public event AreaZoneDel OnAreaZoneEntered;

	public void TriggerAreaZoneEntered(AreaZone zone) {
		if(OnAreaZoneEntered != null) {
			OnAreaZoneEntered(zone);
		}
	}

	////////////////////////////////
	// SECTION: other gameplay object things

	public delegate void InventoryUpdated(InventoryData inv);
	public event InventoryUpdated OnInventoryUpdated;

	public void TriggerInventoryUpdated(InventoryData inv) {
		if(OnInventoryUpdated != null) {
			OnInventoryUpdated(inv);
		}
	}

	public delegate void StateTransition(AIState previousState, AIState nextState);
	public event StateTransition OnStateTransition;

	public void TriggerStateTransition(AIState previousState, AIState nextState) {
		if (OnStateTransition != null) {
			OnStateTransition(previousState, nextState);
		}
	}

	public delegate void LevelChanged(Level choice);
	public event LevelChanged OnLevelChanged;

	public void TriggerLevelChanged(Level choice) {
		if(OnLevelChanged != null) {
			OnLevelChanged(choice);
		}
	}

	public event CrabDel OnShelleport;

	public void TriggerShelleport() {
		if(OnShelleport != null) {
			OnShelleport();
		}
	}

	public delegate void WindowDel(MenuWindow window);
	public event WindowDel OnWindowOpened;

	public void TriggerWindowOpened(MenuWindow window) {
		if (OnWindowOpened != null) {
			OnWindowOpened(window);
		}
	}

	public event WindowDel OnWindowClosed;

	public void TriggerWindowClosed(MenuWindow window) {
		if (OnWindowClosed != null) {
			OnWindowClosed(window);
		}
	}

	public delegate void TutorialPromptCompleted(TutorialCollection.Tutorials tutorial);
	public event TutorialPromptCompleted OnTutorialPromptCompleted;

	public void TriggerTutorialPromptCompleted(TutorialCollection.Tutorials tutorial) {
		if(OnTutorialPromptCompleted != null) {
			OnTutorialPromptCompleted(tutorial);
		}
	}

	public delegate void AudioAggroEventTriggered(AudioAggroEvent audioEvent);
	public event AudioAggroEventTriggered OnAudioAggroEventTriggered;

	public void TriggerAudioAggroEvent(AudioAggroEvent audioEvent) {
		if(OnAudioAggroEventTriggered != null) {
			OnAudioAggroEventTriggered(audioEvent);
		}
	}

	/// <summary>
	/// The coroutine is owned by this MonoBehaviour, so it stops if this object is disabled or
	/// destroyed.
	/// </summary>
	public void TriggerAudioAggroEventDelayed(AudioAggroEvent audioEvent, float delay, bool trackPosition = false) {
		StartCoroutine(TriggerAudioAggroEventDelayedRoutine(audioEvent, delay, trackPosition));
	}

	/// <summary>
	/// Subscribers are checked only when the routine starts. With none at that moment the event is
	/// dropped, even if some subscribe before the delay ends.
	/// </summary>
	public IEnumerator TriggerAudioAggroEventDelayedRoutine(AudioAggroEvent audioEvent, float delay, bool trackPosition) {
		if (OnAudioAggroEventTriggered != null) {
			float timer = 0;
			// Time.deltaTime is scaled time, so a timeScale of 0 holds the countdown. A delay of 0
			// or less skips the loop and fires within the StartCoroutine call. At 60 fps a 0.5 s
			// delay waits about 30 frames.
			while (timer < delay) {
				// With trackPosition the gizmo is moved every frame, so it follows sourcePosition
				// if that changes during the delay. gizmoObject must then be set.
				if (trackPosition)
					DrawAudioAggroEventGizmo(audioEvent);
				timer += Time.deltaTime;
				yield return null;
			}

			// Placed once more after the last frame so the gizmo sits on the final position when
			// listeners run.
			if (trackPosition)
				DrawAudioAggroEventGizmo(audioEvent);
			OnAudioAggroEventTriggered(audioEvent);
		}
	}

	public void DrawAudioAggroEventGizmo(AudioAggroEvent audioEvent) {

		// we're going to repurpose the gizmo object we had in audio aggro event for this

		audioEvent.gizmoObject.transform.position = audioEvent.sourcePosition;
		// Scale is the diameter: a defaultRadius of 3 gives a localScale of (6, 6, 6).
		audioEvent.gizmoObject.transform.localScale = 2f * audioEvent.defaultRadius * Vector3.one;
	}

	public delegate void EntityDamaged(HitEvent hit);
	public event EntityDamaged OnEntityDamaged;

	public void TriggerEntityDamaged(HitEvent hit) {
		if(OnEntityDamaged != null) {
			OnEntityDamaged(hit);
		}
	}

	public delegate void EntityHealed(Entity target, float amount);
	public event EntityHealed OnEntityHealed;

	public void TriggerEntityHealed(Entity target, float amount) {
		if(OnEntityHealed != null) {
			OnEntityHealed(target, amount);
		}
	}

	public delegate void PlayerUmamiRegen(Entity target, float amount);
	public event PlayerUmamiRegen OnPlayerUmamiRegen;

	public void TriggerPlayerUmamiRegen(Entity target, float amount) {
		if(OnPlayerUmamiRegen != null) {
			OnPlayerUmamiRegen(target, amount);
		}
	}

	public delegate void ItemPickedUp(Item item);
	public event ItemPickedUp OnItemPickedUp;

	public void TriggerItemPickedUp(Item item) {
		if(OnItemPickedUp != null) {
			OnItemPickedUp(item);
		}
	}

	public delegate void OptionsChanged(string index);
	public event OptionsChanged OnOptionsChanged;

	public void TriggerOptionsChanged(string index) {
		if(OnOptionsChanged != null) {
			OnOptionsChanged(index);
		}
	}

	public delegate void BumperDel(Bumper bumper, Entity bumpee);
	public event BumperDel OnBumperBumped;

	public void TriggerBumperBumped(Bumper bumper, Entity bumpee) {
		if(OnBumperBumped != null) {
			OnBumperBumped(bumper, bumpee);
		}
	}

	public delegate void GunkPuddleDel(GunkPuddle puddle);
	public event GunkPuddleDel OnDetonateGlob;

	public void TriggerDetonateGlob(GunkPuddle puddle) {
		if(OnDetonateGlob != null) {
			OnDetonateGlob(puddle);
		}
	}
	
}
