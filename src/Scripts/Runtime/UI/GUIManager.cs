/*
 * Runs the gameplay UI: it keeps a stack of open menu windows and derives pause, input-blocking,
 * UI-hiding, cursor and blur state from it, and it drives the HUD, letterboxing, glide meter,
 * death timer and game-over flow. One component is reached through the static instance property,
 * which Awake sets and which otherwise searches the scene. Each frame Update does the HUD work and
 * then calls UpdatePause, which drops inactive windows from the stack and matches the game's pause
 * state to the pause menu. Windows join the stack through SpawnWindow, which also resets canvas
 * sorting, and UpdatePause removes them once they are closed or hidden.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Video;
using TMPro;
using DarkTonic.MasterAudio;
using DG.Tweening;
using Rewired;
using Rewired.UI.ControlMapper;
using UnityEngine.Rendering;
using UnityEngine.Rendering.PostProcessing;
using Vexe.Runtime.Extensions;

using NaughtyAttributes;

using Valteren.Util;

public partial class GUIManager : MonoBehaviour
{
    public const string focusString = "Focus";

    public Canvas gameplayCanvas;
    public Canvas promptCanvas;

    public TextMeshProUGUI moonShellDiscoveredText;

	#region Input
	public ReInput.PlayerHelper input
	{
		get
		{
			return _input;
		}
		set
		{
			_input = value;
		}
	}

	[HideInInspector]
	public DialogueManager _dm { get; set; }
	/// <summary>
	/// Returns the cached manager. If nothing is cached and triedToGetDialogueManager is false, it
	/// caches DialogueManager.instance. Once that flag is true, a missing manager gives null
	/// without another lookup, and this getter never sets the flag itself.
	/// </summary>
	public DialogueManager dialogue
	{
		get
		{
			return _dm ? _dm : ( triedToGetDialogueManager ? null : ( _dm = DialogueManager.instance ) );
		}
	}

	public ReInput.PlayerHelper _input;
	#endregion

	[Required]
	public HUDManager HUD;

	public LocalizedText areaIntroText;
	public RawImage areaIntroRenderImage;
	public GameObject areaIntroRenderCameraObject;
	public GameObject blackout;
	public Animator hurtBorder;
	public Animator areaIntroAnim;
	public RectTransform letterboxTop;
	public RectTransform letterboxBottom;

	public Image focusDot;
	public Image dispatchDot;
	public Image passengerTrainingIcon;

	public Transform glideMeterObject;
	public Image glideMeter;
	public Gradient glideMeterColor;
    public Color glideMeterUpdraftColor;

    public bool isPaused;
    public PauseMenuManager pauseMenu;
    public MSSMenuManager MSSMenuManager;
    public OptionsMenu optionsMenu;
    public TutorialPopup tutorialPopup;
    public TutorialPopup tutorialPopupMini;
    public TutorialPopup tutorialPopupMovie;
    public TutorialPopup tutorialPopupAssist;
    public ShellPopup shellPopupCurrent;
    public ShellPopup shellPopup;

    #region Renderheads
    public GameObject playerPuppetRenderer;
    #endregion

    public Transform windowContainer;

    #region Subtitles
    public TextMeshProUGUI subtitleText;
    #endregion

    #region
    [Required]
    public ContextPrompt contextPrompt;
    #endregion
    [HideInInspector]
	public FishingUI fishingUI;

    [Required]
    public VideoPlayer videoPlayer;
    [Required]
    public RawImage videoTexture;
    [Required]
    public ControlMapper controlMapperPrefab;
    public ControlMapper controlMapperInstance;
    public Camera PlayerPuppetCamera;

	#region Animated Button Scales
	[BoxGroup("Curves")] public AnimationCurve scaleUpCurve;
	[BoxGroup("Curves")] public AnimationCurve pulseCurve;
	[BoxGroup("Curves")] public AnimationCurve umamiScaleUpCurve;
	[BoxGroup("Curves")] public AnimationCurve umamiScaleDownCurve;
	#endregion

	#region Debugging UI
	public GodmodeReadout godmodeUI;
	#endregion

    #region Input
    public EventSystem _eventSystem { get; set; }
    public EventSystem eventSystem
    {
		get
		{
			// Uses the same caching as dialogue: EventSystem.current is cached on first use unless
			// triedToGetEventSystem is already true.
			return _eventSystem != null ? _eventSystem : ( triedToGetEventSystem ? null : ( _eventSystem = EventSystem.current ) );
		}
	}

	public bool triedToGetDialogueManager { get; set; }
	public bool triedToGetEventSystem { get; set; }
    #endregion

	public bool cutsceneMode;

	#region Singleton
	public static GUIManager _instance;

	/// <summary>
	/// In play mode a missing instance triggers FindObjectOfType, with a warning if the scene still
	/// has none. In edit mode whatever is stored is returned, which may be null.
	/// </summary>
	public static GUIManager instance {
		get 
		{
			if (Application.isPlaying && !_instance) 
			{
				_instance = FindObjectOfType<GUIManager>();
				if (!_instance) 
				{
					Debug.LogWarning("Tried to access the GUI manager but it doesn't exist");
				}
			}
			return _instance;
		}
		set
		{
			_instance = value;
		}
	}
	#endregion


	/// <summary>
	/// Windows in stacking order, with the last element on top. RefreshWindowOrdering turns each
	/// index into a canvas sorting order.
	/// </summary>
	[SerializeField]
	public List<MenuWindow> menuWindowStack;
	
	#region Cursors
	public Texture2D cursorIdle;
	public Texture2D cursorDown;
	#endregion


	/// <summary>
	/// UpdateWindows recomputes these as an OR over every stacked window, so values assigned
	/// directly hold only until its next call.
	/// </summary>
	public bool windowForcingPause = false;
	public bool windowBlockingInput = false;
	public bool windowHidingUI = false;
	public bool windowShowingMouse = false;
	public MenuWindow windowOnTop
	{
		get
		{
			return	menuWindowStack.Count == 0
					? null 
					: menuWindowStack[menuWindowStack.Count-1];
		}
	}

	public PostProcessVolume menuPP;
	public PostProcessVolume waterPP;


	#region Unity Methods
	/// <summary>
	/// Each flag becomes true if any window asks for it. For example, stack [A pause=false, B
	/// pause=true] gives windowForcingPause true. The locals are accumulated first and written to
	/// the fields afterwards.
	/// </summary>
	public void UpdateWindows()
	{
		bool windowForcingPause = false;
		bool windowBlockingInput = false;
		bool windowHidingUI = false;
		bool windowShowingMouse = false;

		for(int i = 0; i < menuWindowStack.Count; ++i)
		{
			windowForcingPause |= menuWindowStack[i].pauseWhileOpen;
			windowBlockingInput |= menuWindowStack[i].blockInputWhileOpen;
			windowHidingUI |= menuWindowStack[i].hideUIWhileOpen;
			windowShowingMouse |= menuWindowStack[i].showMouseWhileOpen;
		}

		//refactored from on window start/on window end, so that this uses the updated values even if we close/open other windows that modify this stuff
		this.windowForcingPause  = windowForcingPause ;
		this.windowBlockingInput = windowBlockingInput;
		this.windowHidingUI      = windowHidingUI     ;

		Cursor.visible = this.windowShowingMouse = windowShowingMouse;

	// Moving each window to the last sibling in turn leaves the hierarchy order the same as the
	// stack order, so the top window comes last.
	foreach(MenuWindow mw in menuWindowStack){
		mw.transform.SetAsLastSibling();
	}

		UpdateMenuBGBlur();
	}

	public void UpdateMenuBGBlur()
	{
		// The topmost window that requests blur sets the weight. FindLast gives null when no
		// window requests it, so the weight drops to 0.
		MenuWindow mw = menuWindowStack.FindLast(x => x.blurGameplay);
		menuPP.weight = mw ? mw.blurGameplayWeight : 0;
	}

	public void CloseAllAbove(MenuWindow window, List<MenuWindow> ignore=null)
	{
		// With no window given, the first active window in the stack (the lowest one) is used as
		// the floor.
		window = window ? window : menuWindowStack.Find(x => x.windowActive);
		if(window)
		{
			// Walks from the top down to the floor window and closes everything except the floor
			// and ignored windows. With [A,B,C,D] and floor B, it closes D and then C. IndexOf is
			// re-evaluated on every pass, and a window not in the stack gives -1, so every
			// non-ignored window would be closed.
			for(int i=menuWindowStack.Count-1; i >= menuWindowStack.IndexOf(window); --i)
			{
				if(menuWindowStack[i]!=window && ( ignore==null || !(ignore.Contains(menuWindowStack[i])) ))
				{
					menuWindowStack[i].Close();
				}
			}
		}
	}

    public void CloseAllWindows()
    {
        // Calls Close on each non-null entry. The entries leave the list later, when UpdatePause
        // finds them inactive.
        foreach (MenuWindow window in menuWindowStack)
        {
            if (window != null)
                window.Close();
        }
    }

	public void CloseTopWindow()
	{
		if(windowOnTop)
			windowOnTop.Close();
	}

	public void PutWindowOnTop(MenuWindow window)
	{
		// IndexOf returns -1 for a window that is not stacked, so such a window is ignored rather
		// than moved.
		int i = menuWindowStack.IndexOf(window);
        if (i >= 0 && i < menuWindowStack.Count)
            menuWindowStack.Move(i, menuWindowStack.Count - 1);
    }

	public bool windowOpenOrClosedRecently
	{
		get
		{
			// True when windowLastOpenFrame is this frame or the previous one. At frame 100 a
			// value of 99 gives true and 98 gives false.
			return (Time.frameCount - windowLastOpenFrame) <= 1;
		}
	}
    
    [ShowNativeProperty]
	public bool windowOpen
	{
		get
		{
			// A window counts only while the game is unpaused and no game-over screen exists, so
			// the pause menu in the stack does not count as an open window.
			return !isPaused && gameOverScreen==null && menuWindowStack.Count>0;
		}
	}

	public int windowLastOpenFrame;
	public int startingMenuWindowOrder;
	public void RefreshWindowOrdering(bool forceSelect=false)
	{
		foreach(MenuWindow window in menuWindowStack)
		{
			// Windows sit seven sorting orders apart. With startingMenuWindowOrder 100 and three
			// windows, the orders are 100, 107 and 114.
			int newSortingOrder = startingMenuWindowOrder + (7*menuWindowStack.IndexOf(window));
            window.canvas.sortingOrder = newSortingOrder;
		}

		if(menuWindowStack.Count > 0)
		{
			MenuWindow window = menuWindowStack[menuWindowStack.Count-1];

			//set the mouse cursor to auto if the top window says it should never be there during the frame.
			Cursor.visible |= window.neverHideCursor;

			//	set selection but only if we're using controller
			if(controllerInUse && (forceSelect || window.defaultSelectableOnTop))
			{
				// The starting selectable is applied only for controller users. The
				// null-conditional passes null when the window has none, and SetSelectedObject
				// ignores null.
				SetSelectedObject(window.GetStartingSelectedObject()?.gameObject);
			}
		}
	}

	/// <summary>
	/// Rewired player 0, whose Menu button UpdatePause polls.
	/// </summary>
	public static Rewired.Player uiInputPlayer;
	public void Awake()
	{
        // Awake also runs in the editor for this component, so this guard skips registration
        // outside play mode.
        if(!Application.isPlaying)
            return;

        uiInputPlayer = ReInput.players.GetPlayer(0);

        instance = this;
		// Stays null when Rewired reports no players. InitializeController checks for that before
		// scanning joysticks.
		input = ReInput.players.playerCount>0 ? ReInput.players : null;

		ReInput.ControllerConnectedEvent += OnControllerConnected; 
		ReInput.ControllerDisconnectedEvent += OnControllerDisconnected; 
    }

	GameOverScreen gameOverScreen;
	public void Init()
	{
    }
	#endregion
	
	#region Enable/Disable
	public void OnEnable()
	{
		ReInput.ControllerConnectedEvent += OnControllerConnected; 
		ReInput.ControllerDisconnectedEvent += OnControllerDisconnected; 
		SceneManager.sceneLoaded += OnSceneLoaded;
	}

	// A level's scene has loaded: the HUD shows as the level allows.
	public void OnSceneLoaded(Scene scene, LoadSceneMode mode)
	{
		UpdateCanvasVisibility();
	}

	public void OnDisable()
	{
		SceneManager.sceneLoaded -= OnSceneLoaded;
		ReInput.ControllerConnectedEvent -= OnControllerConnected;
		ReInput.ControllerDisconnectedEvent -= OnControllerDisconnected;
	}

	public void OnControllerConnected( ControllerStatusChangedEventArgs args )
	{
		// Negative controller ids carry no controller, so they are ignored on connect.
		if (args.controllerId >= 0)
		{		
			InitializeController(args);
		}
	}

	public void OnControllerDisconnected( ControllerStatusChangedEventArgs args )
	{
		// The controller is re-chosen only when the lost controller is the current one or the id
		// is negative. Without a live instance the handlers unsubscribe themselves instead.
		if(instance)
		{
			if(args.controllerId < 0 || args.controllerId == currentController.id)
			{
				InitializeController(args);
			}
		}else{
			ReInput.ControllerConnectedEvent -= OnControllerConnected;
			ReInput.ControllerDisconnectedEvent -= OnControllerDisconnected;
		}
	}

	public Controller currentController;
	/// <summary>
	/// There are three cases. Valid event args pick that exact controller. Otherwise, if joysticks
	/// exist and input is set, player 0's joysticks are scanned. Otherwise the current controller
	/// is cleared.
	/// </summary>
	public void InitializeController( ControllerStatusChangedEventArgs args = null )
	{
		//Check for controller or make sure to switch off between keyboard and controller
		if(args != null && args.controllerId >= 0) 
		{
			currentController = ReInput.controllers.GetController(args.controllerType, args.controllerId);
		}else if(ReInput.controllers.joystickCount > 0 && input != null)
        {
        	// The last joystick with a non-negative id wins. If none qualifies, currentController
        	// keeps its previous value.
        	foreach(Controller c in input.GetPlayer(0).controllers.Joysticks)
        	if(c.id >= 0) 
        		currentController = c;
        }else{
			currentController = null;
		}
	}
    
    public void SetOptions(string setting)
    {       
        // The setting argument is not read. Any options change just triggers an autosave.
        GameManager.instance.AutoSave(true);
    }
    #endregion

	#region HUD
	public bool hudEnabled;
	public Coroutine glideScaleRoutine;

	public Color spearTargetCircleColorDefault,spearTargetCircleColorActive,spearTargetCircleColorEnemyActive,spearTargetCircleColorShellActive;

	/// <summary>
	/// Update reapplies hudEnabled to the HUD root every frame, so activating that object directly
	/// elsewhere is undone on the next frame.
	/// </summary>
	public void EnableHUD(bool enabled)
	{
		hudEnabled = enabled;

		HUD.parent.gameObject.SetActive(enabled);
	}

	[HideInInspector]
	public DG.Tweening.Tweener fishTween;

	public bool _letterboxActive;
	/// <summary>
	/// Read-only. UpdateCanvasVisibility clears the backing field, and UpdateLetterboxing animates
	/// the bars from it.
	/// </summary>
	public bool letterboxActive
	{
		get
		{
			return _letterboxActive;
		}
	}

	public bool allUIHidden
	{
		set
		{
			gameplayCanvas.enabled = !value;
			// This writes the singleton's windowHidingUI, but the next UpdateWindows call replaces
			// that value with the OR from the stack.
			GUIManager.instance.windowHidingUI = value;
			_allUIHidden = value;
		}
		get
		{
			return _allUIHidden;
		}
	}

	public bool _allUIHidden;

	/// <summary>
	/// Any non-zero value hides the HUD for one UpdateCanvasVisibility call, which then resets it
	/// to 0. A value of 1 hides the HUD on the next scene load only.
	/// </summary>
	public int hudEnableTick;


	public void ToggleAllUI()
	{
		allUIHidden = !allUIHidden;
	}

	public void SetNoClipMode(bool status)
	{
		Player.instance.SetPhysicsMode( status ? Player.PhysicsMode.NOCLIP : Player.PhysicsMode.NORMAL  );
	}



    #region UpdateCanvasVisibility
    public void UpdateCanvasVisibility()
	{
        // The HUD shows only when a level exists, does not hide gameplay UI, is past its intro and
        // no tick is pending. The tick is read from the singleton but reset on this object.
        bool show = Level.instance != null && !Level.instance.hideGameplayUI && GUIManager.instance.hudEnableTick == 0 && !Level.instance.inLevelIntro;
		hudEnableTick = 0;

		gameplayCanvas.enabled = show && !allUIHidden;

		// Boss fights keep the HUD off even when the canvas is shown.
		EnableHUD( hudEnabled = show && !BossFightManager.instance.isBossFight );

		_letterboxActive = false;
    }
    #endregion

	public bool inMoonSnailShell
	{
		get
		{
			// Depends only on whether a puppet renderer is assigned, not on player state.
			return playerPuppetRenderer!=null;
		}
	}

	public InteractableEntity _lastInteractableEntity;
	public InteractableEntity lastInteractableEntity
	{
		get
		{
			return _lastInteractableEntity;
		}

		set
		{
			// Setting the same entity again returns early, so the prompt is rebuilt only on a
			// change. Writes go through the singleton.
			if(instance._lastInteractableEntity==value)
				return;
			instance._lastInteractableEntity = value;
			UpdateContextPrompt();
		}
	}

	public void UpdateContextPrompt()
	{
        InteractableEntity entity = lastInteractableEntity;
		// With no entity the prompt key is empty, and Unity's object-to-bool conversion hides the
		// button.
		string text = entity ? entity.interactVerb : "";
        contextPrompt.prompt.SetKey(text);
        contextPrompt.button.gameObject.SetActive(entity);
        contextPrompt.button.text = F.Icon("Interact");
    }

	public bool waveBreakerPromptActive;
	/// <summary>
	/// Turning the prompt on gives the current scene run order 0, zeroes the global camera volume,
	/// fully weights the water volume and places the shell power slot at (440,105). Turning it off
	/// restores run order int.MaxValue and volume weight 1, hands water post-processing back to the
	/// player, and re-adds the slot with no position. RefreshHUD runs before the slot is re-added.
	/// </summary>
	public void SetWaveBreakerPrompt(bool active)
	{
		waveBreakerPromptActive = active;

		// LOAD/UNLOAD WATER SCENE
		GameSceneManager.instance.SetRunOrder(GameSceneManager.currentScene, active ? 0 : int.MaxValue);
		// GAME PPS;
		Settings.mainCamGlobalVol.weight = active? 0f : 1f;

		HUD.RefreshHUD();

		if(active)
		{
			waterPP.weight = 1f;
			HUD.AddSlotAs(MoonShellPower.instance.itemSlot, MoonShellPower.instance.itemSlot.defaults.borderColor, new Vector2(440, 105));
		}
		else
		{
			Player.instance.UpdateWaterPP(false);
			HUD.AddSlotAs(MoonShellPower.instance.itemSlot, MoonShellPower.instance.itemSlot.defaults.borderColor, null);
		}
	}
	#endregion



	/// <summary>
	/// The order matters. UpdateLetterboxing recomputes gameplayCanvas.enabled every frame, which
	/// overrides values set by UpdateCanvasVisibility or PlayMoonShellDiscovered. UpdatePause runs
	/// last so it sees the stack as this frame left it.
	/// </summary>
	public void Update()
	{
        if(!Application.isPlaying)
            return;
        
		HUDManager battle = HUD;
		
		if(HUD){
			HUD.parent.gameObject.SetActive(hudEnabled);
		}

        UpdateLetterboxing();

		// This only switches the notification on. Nothing here switches it off when fishing ends.
		if(fishingUI && fishingUI.state == FishingUI.STATE.InProgress) {
			HUD.tutorialNotification.gameObject.SetActive(true);
		}
		battle.UpdateHealthBar(Player.instance.health, Player.instance.maxHp);

		#region Update Glide Gradient
        // Outside the shell the meter is white. While gliding, the colour comes from
        // clamp(velocity.y / maximumFallSpeed, 0, 1). For example, 10 over 20 gives 0.5, the
        // gradient midpoint, and negative ratios clamp to its start. In any other state the
        // updraft colour is used.
        glideMeter.color = !inMoonSnailShell ? Color.white : Player.instance.pState == Player.PlayerState.Glide ? glideMeterColor.Evaluate(Mathf.Clamp(Player.instance.velocity.y / Player.instance.playerStats.maximumFallSpeed, 0, 1)) : glideMeterUpdraftColor;
		// Wall sliding forces white regardless of the state above.
		glideMeter.color = Player.instance.walliding ? Color.white : glideMeter.color;
		#endregion

		#region Update Players
		// While the player is dying, the death timer UI is shown and refreshed each frame. When
		// the timer reaches 0, GameOver starts, and GameOverRoutine assigns gameOverScreen before
		// its first yield, so the check stops it from starting again on later frames. The health
		// bar is zeroed on every such frame.
		if(Player.playerDying)
		{
			DeathTimerController.instance.canvas.enabled = true;
			DeathTimerController.instance.parent.SetActive(true);
			DeathTimerController.instance.UpdateTimerUI();
			if(DeathTimerController.instance.timer <= 0) {
				if(Player.playerDying)
				{
					if(!gameOverScreen)
						GameOver();
					HUD.healthBar.SetAmount(0);
				}
			}
		}else{
			// Outside the dying state the timer is reset every frame, so a death always starts
			// from a full timer.
			if(DeathTimerController.instance) DeathTimerController.instance.ResetTimer();
		}
		#endregion

        UpdatePause();
	}
    #region UpdateLetterboxing
    public void UpdateLetterboxing()
	{
        // cutsceneMode is read for this frame and then cleared unless a screen fade is running. To
        // persist, it must be set again each frame or be set while fading.
        bool doLetterboxing = letterboxActive;
        bool doCutsceneMode = cutsceneMode;
        cutsceneMode = ScreenFader.isFading ? cutsceneMode : false;
        gameplayCanvas.enabled = !doCutsceneMode && !allUIHidden && gameOverScreen == null && Level.instance != null && !Level.instance.hideGameplayUI;
        promptCanvas.enabled = !doCutsceneMode;

        // When active, the target height is the top bar's own current height, so the top bar holds
        // its height and the bottom bar converges to it. For example, top 80 and bottom 0 sends
        // the bottom toward 80. When inactive, both bars shrink toward 0.
        float targetWidth = doLetterboxing ? letterboxTop.sizeDelta.y : 0;
        Vector2 targetSize = new Vector2(letterboxTop.rect.width, targetWidth);
 
        // Both bars are compared against the top bar's target size to decide whether to keep
        // animating.
        if(!(letterboxTop.sizeDelta == targetSize && letterboxBottom.sizeDelta == targetSize))
        {
            // Lerp with 4·deltaTime covers about 6.7% of the remaining gap per frame at 60 fps. A
            // bar at 80 falling toward 0 becomes about 74.7 after one frame.
            letterboxTop.sizeDelta = Vector2.Lerp(letterboxTop.sizeDelta, new Vector2(letterboxTop.rect.width, targetWidth), 4.0f * Time.deltaTime);
            letterboxBottom.sizeDelta = Vector2.Lerp(letterboxBottom.sizeDelta, new Vector2(letterboxBottom.rect.width, targetWidth), 4.0f * Time.deltaTime);       
        }
    }
    #endregion


	/// <summary>
	/// The last interactable whose fishing UI UpdateThrowTarget scaled in.
	/// </summary>
	public Entity _f;
	public Entity currentFishingTarget
	{
		get
		{
			Entity fishingTarget = Player.instance.focusTarget;
			// Prefers the focus target while it is active in the hierarchy, otherwise the spear
			// target. The setter writes only the focus target, so the getter can still return the
			// spear target after a null assignment.
			return fishingTarget == null || !fishingTarget.gameObject.activeInHierarchy ? Player.instance.spearTech.currentSpearTarget : fishingTarget;
		}
		set
		{
			Player.instance.focusTarget = value;
		}
	}

	public Vector3 currentFishingTargetPos
	{
		get
		{
			// Without a live target, this falls back to a point one unit along the camera's
			// forward direction from the player, raised 5 units.
			return currentFishingTarget && currentFishingTarget.isActiveAndEnabled ? currentFishingTarget.GetFocusPos(true) : Player.instance.transform.position + CameraController.instance.transform.forward + Vector3.up * 5;
		}
	}

	public void UpdateThrowTarget()
	{
		Entity newEntity = null;

        // This prefers the spear target, which is the reverse of the getter's priority, so the
        // comparison below can detect a change even when both targets exist.
        newEntity = Player.instance.spearTech.currentSpearTarget;
        if(newEntity == null)
            newEntity = Player.instance.focusTarget;

		// On a target change, the pull-out animation fires and the previous target's fishing UI is
		// regrown: its scale is set to zero and its Y scale tweens to 1 over 0.2 s. The old target
		// is read before currentFishingTarget is reassigned.
		if(newEntity != currentFishingTarget)
		{
			Player.instance.animator.SetTrigger("pullOut");

			InteractableEntity previousEntity = currentFishingTarget as InteractableEntity;
			fishingUI = previousEntity ? previousEntity.fishingUI : null;

			if(fishingUI)
			{
				fishingUI.heightTransform.localScale = Vector3.zero;
				fishingUI.heightTransform.DOScaleY(1.0f, 0.2f);
			}

			currentFishingTarget = newEntity;
		}


		InteractableEntity entity = newEntity as InteractableEntity;

		// The new interactable's UI is restarted when it is a different entity from _f, when it
		// lacks a fishing UI, when its UI differs from the one tracked, or when its scale equals
		// Vector3.one.
		if(entity && ( newEntity!=_f || !entity.fishingUI || entity.fishingUI!=fishingUI || fishingUI.heightTransform.localScale == Vector3.one ))
		{
			_f = entity;

			fishingUI = entity.fishingUI;

			if(fishingUI)
			{
				fishingUI.heightTransform.localScale = Vector3.zero;
				fishingUI.heightTransform.DOScaleY(1.0f, 0.2f);
			}
		}

		if(fishingUI)
		{
			fishingUI.UpdateTimerUI();
		}
	}


 #region DarkSoulsEffect
    /// <summary>
    /// Overshooting ease. Time is clamped to [0,1]. At 0 the sine term is 0, giving from. At 1 the
    /// (1-t) factors vanish, giving to. At t=0.5 the factor is about 0.157 + 0.517 ≈ 0.674, so the
    /// value is 67% of the way.
    /// </summary>
    public static float Spring(float from, float to, float time)
    {
        time = Mathf.Clamp01(time);
        time = Mathf.Sin(time * Mathf.PI * (0.2f + 2.5f * time * time * time)) * Mathf.Pow(1f - time, 2.2f) + time * (1f + (2.2f * Mathf.Pow(1f - time, 6f)));
        return from + (to - from) * time;
    }

    /// <summary>
    /// The same curve applied to every component of the vector.
    /// </summary>
    public static Vector3 Spring(Vector3 from, Vector3 to, float time)
    {
        time = Mathf.Clamp01(time);
        time = Mathf.Sin(time * Mathf.PI * (0.2f + 2.5f * time * time * time)) * Mathf.Pow(1f - time, 2.2f) + time * (1f + (2.2f * Mathf.Pow(1f - time, 6f)));
        return from + (to - from) * time;
    }

	/// <summary>
	/// While gliding, the meter shows height climbed above glideStartHeight as a fraction of
	/// maxGlideHeight. Climbing 3 with a maximum of 10 gives 0.3, and positions below the start
	/// clamp to 0.
	/// </summary>
	public void LateUpdate()
	{
		// GLIDE!
		if(Player.instance.pState == Player.PlayerState.Glide) 
			SetGlideMeter(Mathf.Clamp(Player.instance.transform.position.y - Player.instance.glideStartHeight, 0, Player.instance.playerStats.maxGlideHeight) / Player.instance.playerStats.maxGlideHeight);
	}

	public void SetGlideMeter(float f, bool descending=false)
	{
		// The scale is twice the fraction on all axes, so 0.3 gives 0.6 and a full climb gives 2.
		glideMeterObject.localScale = 2 * f * Vector3.one;
	}
	public void GameOver()
    	{
    		StartCoroutine(GameOverRoutine());
        }
	/// <summary>
	/// Assigning gameOverScreen happens before the first yield, so Update sees it on the same
	/// frame. From then on windowOpen is false and UpdateLetterboxing keeps the gameplay canvas
	/// off. The main camera is narrowed to a single layer before the options are printed.
	/// </summary>
	public IEnumerator GameOverRoutine()
	{
		Debug.Log("GAME OVER");
		Player.lastCheckPoint = Player.instance.currentCheckPoint;
		gameOverScreen = Instantiate(Resources.Load<GameObject>("UIPrefabs/Level Select/GameOverScreen")).GetComponentInChildren<GameOverScreen>();
		Camera.main.cullingMask = 1 << LayerMask.NameToLayer(DialogueManager.defaultObscuringOverlap);

		gameplayCanvas.enabled = false;
		yield return gameOverScreen.PrintOptions();
	}
    #endregion

    #region MoonShellDiscovered
    public void PlayMoonShellDiscovered()
    {
        moonShellDiscoveredText.gameObject.SetActive(true);
        // After a 2 s delay the text colour fades to transparent black over 5 s. The text object
        // stays active. The canvas enabled here is recomputed by UpdateLetterboxing on the next
        // frame.
        DOTween.To(() => moonShellDiscoveredText.color, x => moonShellDiscoveredText.color = x, new Color(0, 0, 0, 0), 5.0f).SetDelay(2.0f);       
        
        gameplayCanvas.enabled = true;
    }

    public void PlayStuffRecovered()
    {
        // Expects a child named "JRC" with a CanvasGroup under the HUD. It restarts the first
        // child Animator's state at time 0.
        Transform jrc = HUD.transform.Find("JRC");
        CanvasGroup jrcCG = jrc.GetComponent<CanvasGroup>();
        HUD.transform.GetComponentInChildren<Animator>().Play("MoonSnailFound", -1, 0);
        ResetCanvasAlpha();
        // Alpha is reset to 0, then fades in over 3 s after a 0.2 s delay. On completion it holds
        // for 3 s and fades out over 1 s, about 7.2 s in total.
        DOTween.To(() => jrcCG.alpha, x => jrcCG.alpha = x, 1, 3.0f).SetDelay(0.2f).OnComplete(()=> {

        DOTween.To(() => jrcCG.alpha, x => jrcCG.alpha = x, 0, 1.0f).SetDelay(3.0f);  

         });
        void ResetCanvasAlpha()
        {
            jrcCG.alpha = 0;
        }
    }

    [HideInInspector]
    public static LoadingScreen currentLoadingScreen;

    [BoxGroup("Loading Screens")]
    public LoadingScreen blackFadeLoader;

    [BoxGroup("Loading Screens")]
    public LoadingScreen blackFadeLoaderText;

    [BoxGroup("Loading Screens")] 
    public LoadingScreen blackFadeLoaderIllustrated;

    [HideInInspector]
    public float lastLoaded;

     #endregion


    public Color defaultDarkSoulsTextColor = Color.white;
    public Color moonSnailShellDarkSoulsTextColor = new Color (1f, 0.25098f, 0.25098f, 1f);
    public Color junkRecoveredDarkSoulsTextColor = new Color (0.4392157f, 1f, 0.5568628f, 1f);

	public float lastInputTime;
    #region GetInput
    public bool dayPhaseToggleHeld;
    public void PollInput()
    {
        // The held flag makes F10 toggle the day-phase override once per press instead of every
        // frame it is down.
        if(Input.GetKey(KeyCode.F10))
        {
            if(!dayPhaseToggleHeld)
            {
                dayPhaseToggleHeld = true;
                GameManager.instance.overrideDayPhase = !GameManager.instance.overrideDayPhase;
            }
        }else{
            dayPhaseToggleHeld = false;
        }

        anyButtonPressedThisFrame = false;
        // Starts from the pause press that UpdatePause last stored, then ORs a press of every
        // action mapped in any of player 0's controller maps.
        anyButtonPressedThisFrame = PauseMenuManager.pausePressed;

        foreach(ControllerMap aem in input.GetPlayer(0).controllers.maps.GetAllMaps())
        {
            foreach(ActionElementMap aem2 in aem.AllMaps)
            {
                anyButtonPressedThisFrame |= input.GetPlayer(0).GetButtonDown(aem2.actionId);
            }
        }
    }
	#endregion

	#region UpdateSelection
	public GameObject joystickSelectedElement;
	public GameObject previousJoystickSelectedElement;
	public MenuWindow testWindow;

	public void UpdateSelection()
	{
		// These read the event system's current and first selected objects. GetPreviousSelectable
		// uses firstSelectedGameObject, not the previousJoystickSelectedElement field.
		Selectable current = GetCurrentSelectable();
		Selectable previous = GetPreviousSelectable();

        if(F.menuInputBlocked)
            return;
        
		// For mouse or keyboard users an existing selection is cleared so no highlight lingers.
		// The alreadySelecting check avoids calling SetSelectedGameObject while the event system
		// is already changing selection.
		if(!controllerInUse && !eventSystem.alreadySelecting && current)
		{
			eventSystem.SetSelectedGameObject(null);
			eventSystem.sendNavigationEvents = true;
        }else if (current && current.gameObject.activeInHierarchy)
		{
			if ((eventSystem.currentSelectedGameObject != current.gameObject))
				eventSystem.SetSelectedGameObject(current.gameObject);
            SetPreviousSelectedElement();
		}
	}

	public void SetSelectedObject(GameObject g)
	{
		// Null is ignored so the current selection survives. After any call,
		// joystickSelectedElement and previousJoystickSelectedElement hold the same object.
		if(g == null) return;

        joystickSelectedElement = g;

        if (eventSystem != null)
		{
            eventSystem.SetSelectedGameObject(joystickSelectedElement);
		}

        SetPreviousSelectedElement();
    }

	public void SetPreviousSelectedElement()
	{
		previousJoystickSelectedElement = joystickSelectedElement;
	}

	public void RollBackSelectedElement()
	{
        if(previousJoystickSelectedElement)
	        SetSelectedObject(previousJoystickSelectedElement);
	}


	/// <summary>
	/// yield null resumes after the next frame's Update, so the selection is applied one frame
	/// later.
	/// </summary>
	public IEnumerator SetSelectionNextFrame(GameObject g)
	{
		yield return null;
		SetSelectedObject(g);
	}

    #endregion
    #region DebugTestStuff
	public void DebugTestStuff()
	{
        StartCoroutine( TestRoutine() );
    }
	#endregion

	#region PauseMenu
	public bool anyButtonPressedThisFrame;

	// The menu button opens the pause menu when no other window is open and no-clip has not locked it; the pause menu closes itself on it.
	public void UpdatePause()
	{
		F.pauseMenu = pauseMenu;
		// Menu input is blocked during cutscene mode or while any temporary freeze is counted.
		F.menuInputBlocked = cutsceneMode || tempFreezes > 0;
		PauseMenuManager.pausePressed = uiInputPlayer.GetButtonDown("Menu");
		// lastToggleFrame stops the menu from reopening in the frame it toggled, and pauseLocked
		// keeps it shut.
		if (PauseMenuManager.pausePressed && !pauseMenu.windowActive && pauseMenu.lastToggleFrame != Time.frameCount && !windowOpen && !PauseManager.instance.pauseLocked)
		{
			pauseMenu.gameObject.SetActive(true);
			pauseMenu.OpenWindow();
		}
		// The windows closed or hidden leave the stack after the check, so the key that closed one this frame opens no pause menu
		menuWindowStack.RemoveAll(x => !x.windowActive || !x.gameObject.activeInHierarchy);
		if (pauseMenu.windowActive != isPaused)
		{
			// PauseGame is called only when the menu's state differs from isPaused. Opening the
			// menu calls PauseGame(true) once, then isPaused matches.
			GameManager.instance.PauseGame(pauseMenu.windowActive);
		}
		isPaused = pauseMenu.windowActive;
	}

	//DEBUG
	public void PrintAttackKey()
	{
		Debug.Log(input.GetPlayer(0).GetButtonDown((int)Player.InputActions.ATTACK));
	}
	#endregion

	#region Menu SFX
	public void ForceClosePauseMenu()
	{
		if(pauseMenu)
			pauseMenu.Close();
	}


	#region DebugSelectedObject
    [ButtonAttribute("Debug Selected Object")]
    public void DebugSelectedObject()
    {
        Debug.Log(eventSystem.currentSelectedGameObject);

        if(eventSystem.currentSelectedGameObject != null)
            Debug.Log(eventSystem.currentSelectedGameObject.transform.parent.gameObject);
        else
        {
            foreach(MenuWindow mw in menuWindowStack){
                foreach(Transform t in mw.transform){
                    if(t.GetComponent<Selectable>()){
                        Debug.Log(t, t);
                    }
                }
            }
        }
    }
	#endregion

	[ReadOnly]
	public bool controllerOrKeyboardInUse = false;
	[ReadOnly]
	public bool controllerInUse=false;
	public Vector2 mousePosition;

	public bool mouseVisibleLastFrame;
	public bool mouseVisibilityChangedLastFrame;

	public void UpdateControllerUse()
	{
		// Mouse X and Mouse Y are per-frame movement deltas, not a screen position.
		mousePosition = new Vector2(Input.GetAxis("Mouse X"), Input.GetAxis("Mouse Y"));
		controllerOrKeyboardInUse = ReInput.controllers.GetControllerWithMostRecentInput() != null;
		// controllerInUse excludes the keyboard, while controllerOrKeyboardInUse counts any
		// controller with the most recent input.
		controllerInUse = controllerOrKeyboardInUse && ReInput.controllers.GetControllerWithMostRecentInput().type != ControllerType.Keyboard;
		mouseVisibleLastFrame = Cursor.visible;

		// Only Confined carries that flag bit, so both None and Locked clear
		// controllerOrKeyboardInUse.
		if(!Cursor.lockState.HasFlag(CursorLockMode.Confined))
		{
			controllerOrKeyboardInUse = false;
		}

		mouseVisibilityChangedLastFrame = mouseVisibleLastFrame!=Cursor.visible;
	}

	public void TryHideControllerSelection()
	{
		// With neither controller nor keyboard in use, UI navigation events are switched on.
		if(!controllerOrKeyboardInUse)
		{
			eventSystem.sendNavigationEvents = true;
		}
	}
	#endregion

	#region Spawning Windows
	public void SpawnWindowNoRef(MenuWindow window)
	{
		SpawnWindow(window);
	}
	
	/// <summary>
	/// A window already in the stack is moved to the top as the same object. Anything else is
	/// treated as a prefab and a new copy is instantiated under the container. Callers must use the
	/// returned window, not the prefab.
	/// </summary>
	public MenuWindow SpawnWindow(MenuWindow window)
	{
		//already has reference, so just call it again as bringing it forwards
		if(menuWindowStack.Contains(window))
			menuWindowStack.Remove(window);
		else
			window = Instantiate(window, windowContainer).GetComponent<MenuWindow>();

		window.transform.SetParent(windowContainer);
		menuWindowStack.Add(window);

		RefreshWindowOrdering();		
		
		return window;
	}

	public FightclubMenu fightclubMenuPrefab;

	public void OpenFightclubMenu(EncounterData data)
	{
		// The cast needs the prefab's MenuWindow component to be a FightclubMenu. Select runs
		// after the window is open.
		FightclubMenu menu = (FightclubMenu)SpawnWindow(fightclubMenuPrefab);
		menu.OpenWindow();
		menu.Select(data);
	}
	#endregion

    #region Videos
    [SerializeField]
    VideoClip fakeVideo;
    public void CancelVideo()
    {
        // fakeVideo takes the PlayVideo branch that keeps the video texture visible while fading.
        StartCoroutine(PlayVideo(fakeVideo));
    }

    [Required]
    public Camera dummyVideoCamera;
    [HideInInspector]
    public bool waitingForVideoClip;

	/// <summary>
	/// Setting the offsets to zero stretches the texture to its anchors. waitingForVideoClip stays
	/// true from here until the clip is assigned, through any running fade and the 0.5 s fade to
	/// opaque.
	/// </summary>
	public IEnumerator PlayVideo(VideoClip clip)
	{
		videoTexture.GetComponent<RectTransform>().offsetMax = new Vector2(0f, 0f);
		videoTexture.GetComponent<RectTransform>().offsetMin = new Vector2(0f, 0f);

		waitingForVideoClip = true;
		DialogueManager.instance.textBox.gameObject.SetActive(false);
		GameObject g = this.gameObject;
		// Copies the fade curve from the PauseMenuManager on this same object, which must be
		// present.
		DialogueManager.instance.screenFader.fadeInCurve = GetComponent<PauseMenuManager>().screenFader.fadeInCurve;

		videoPlayer.targetCameraAlpha = 1.0f;
		videoPlayer.renderMode = VideoRenderMode.RenderTexture;
		uint cutoutHash = "2018_O".Hash();

		if(ScreenFader.isFading)
			while(ScreenFader.isFading)
				yield return null;

		videoTexture.color = Color.white;
		dummyVideoCamera.renderingPath = RenderingPath.Forward;
		
		videoTexture.enabled = true;
		controlMapperInstance.pageControllerPrefab = controlMapperPrefab.pageControllerPrefab.gameObject;

		// For a real clip the texture is hidden during the fade and shown afterwards. For
		// fakeVideo it stays visible.
		if(clip==fakeVideo)
		{
			yield return ScreenFader.Instance.FadeTo(1.0f, 0.5f);
		}else{
			videoTexture.enabled = false;
			yield return ScreenFader.Instance.FadeTo(1.0f, 0.5f);
			videoTexture.enabled = true;
		}

		videoPlayer.clip = clip;

		waitingForVideoClip = false;

		videoPlayer.playOnAwake = false;
		// Shows black until the clip has prepared.
		videoTexture.SetRaw(Texture2D.blackTexture);

		videoPlayer.Prepare();

		//get MoonSnailRoom environment light if it exists (in cutscene)
		Light sunLight = GameObject.Find("MoonSnailRoom")?.GetComponentInChildren<Light>();
		if(sunLight != null)
		{
			//put a point light on the camera with the room light's colour
			dummyVideoCamera.gameObject.AddOrGetComponent<Light>().color = sunLight.color;
			dummyVideoCamera.gameObject.AddOrGetComponent<Light>().intensity = 2f;
			dummyVideoCamera.gameObject.AddOrGetComponent<Light>().type = LightType.Point;
		}
		else
		{
			//just add a point light
			dummyVideoCamera.gameObject.AddOrGetComponent<Light>().type = LightType.Point;
			dummyVideoCamera.gameObject.AddOrGetComponent<Light>().color = Color.magenta + Color.yellow;
			dummyVideoCamera.gameObject.AddOrGetComponent<Light>().intensity = 2.5f;
		}

		RenderSettings.ambientLight = 1f * Color.black;

		// Polls once per frame. Playback starts only after Prepare reports the clip ready.
		while(!videoPlayer.isPrepared)
			yield return null;
		
		videoPlayer.Play();

		videoPlayer.Stop();
		videoPlayer.Play();


		//DIRTY DIRTY DIRTY BUG FIX.
		if(cutoutHash != "2018_O".Hash())
		{
			VideoClip vc = videoPlayer.clip;
			for (int i = 0; i < 30; i++) yield return null;
			videoPlayer.clip = vc;
			videoPlayer.Prepare();

			while(!videoPlayer.isPrepared)
				yield return null;
			
			videoPlayer.Play();

			videoPlayer.Stop();
			videoPlayer.Play();
		}
	}

    /// <summary>
    /// The curve needs at least one key, because its last key's time bounds the loop. Scale is 1
    /// plus 0.2 times the curve value, so 0.5 gives 1.1. The loop ends by restoring scale one.
    /// </summary>
    public IEnumerator ApplyScaleCurve(Transform tf, AnimationCurve curve, float scale = 1f)
    {
        for (float f = 0.0f; f <= curve.keys.Last().time; f += Time.deltaTime)
        {
            tf.localScale = Vector3.one * (1.0f + (curve.Evaluate(f) * 0.2f));
            yield return 0;
        }

        tf.localScale = Vector3.one;

        yield break;
    }

	public void RestartGame()
	{
		GameManager.instance.MoveToLatestCheckpoint();
	}

	public Selectable GetCurrentSelectable()
	{
		return eventSystem.currentSelectedGameObject ? eventSystem.currentSelectedGameObject.GetComponent<Selectable>() : null;
	}

	public Selectable GetPreviousSelectable()
	{
		return eventSystem.firstSelectedGameObject ? eventSystem.firstSelectedGameObject.GetComponent<Selectable>() : null;
	}

	[ContextMenu("Test Loading Screen")]
	public void TestLoadingScreen()
	{
		// Runs the illustrated loader with one two-second routine and prints when it finishes.
		blackFadeLoaderIllustrated.Load(true, ()=>{
			print("FINISHED");
		}, new[] { TestRoutine() }, 0);
	}

	public IEnumerator TestRoutine()
	{
		// WaitForSecondsRealtime ignores Time.timeScale, so this wait also completes while the
		// game is paused.
		yield return new WaitForSecondsRealtime(2.0f);
	}
	#endregion
}
