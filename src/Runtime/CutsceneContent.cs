using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Playables;
using NaughtyAttributes;
using Cinemachine;
using DG.Tweening;
using FMODUnity;
#if UNITY_EDITOR
using UnityEditor;
#endif

#region Runtime Definition

public class CutsceneContent : MonoBehaviour
{
#if UNITY_EDITOR
	[Button]
	public void AssignDirector()
	{
		UnityEditor.SceneManagement.PrefabStage stage = UnityEditor.SceneManagement.PrefabStageUtility.GetCurrentPrefabStage();

		if(AssetDatabase.Contains(gameObject)){
			_d = GetComponent<PlayableDirector>();
		}
		else
			_d = GetComponent<PlayableDirector>();
		
		EditorUtility.SetDirty(this);
	}
#endif

	[ReadOnly][SerializeField]
	public PlayableDirector _d;
	public PlayableDirector director
	{
		get
		{
			if(_d == null)
				_d = GetComponent<PlayableDirector>();

			return _d;
		}
	}
	public HashSet<PlayableAsset> _runtimeBoundPlayables = new HashSet<PlayableAsset>();
	#region References
	[BoxGroup("Required references")] public PlayableAsset playable;
	[BoxGroup("Required references")] public List<PlayableAsset> additionalPlayables;
	[BoxGroup("Required references")] public Transform content;

	// A fresh copy of its content, to be placed and played on its own
	public Transform CreateContent()
	{
		return Instantiate(content);
	}

	[BoxGroup("Optional references")] public CinemachineBrain overrideCinemachineBrain;
	[BoxGroup("Optional references")] public bool enemiesAlwaysAnimate;

	public CutsceneActorSpot[] actorSpots;

	[BoxGroup("Start")]public bool doNotHideContentOnAwake;
	[BoxGroup("Start")]public bool fadeOnStart;
	[BoxGroup("Start")]public bool stopMusicOnStart;
	[BoxGroup("Start")]public bool setCameraOnStart;
	[BoxGroup("Start")]public bool makePlayerKinematic;
	[BoxGroup("Start")][ShowIf("setCameraOnStart")]public bool lerpOnStart;
	[BoxGroup("Start")]public Transform playerStartPoint;
	[BoxGroup("Start")]public bool replacePlayerWithPuppet;
	[BoxGroup("Start")]public Player playerPuppet;
	[BoxGroup("Start")]public Player[] additionalPlayerPuppets;
	[BoxGroup("Start")]public GameObject[] disableOnStart;
	[BoxGroup("Start")]public float delayBeforeStart;
	[BoxGroup("Start")]public bool equipPuppetShellAsFake;
	[BoxGroup("Start")]public string[] puppetTriggers;
	public static Player activePlayerPuppet;
	[BoxGroup("End")][HideIf("loadOnEnd")]public bool fadeOnEnd;
	[BoxGroup("End")][HideIf("fadeOnEnd")]public bool loadOnEnd;
	[BoxGroup("End")][HideIf("fadeOnEnd")]public bool maintainCameraOnEnd;
	[BoxGroup("End")][ShowIf("loadOnEnd")]public Level levelToLoadOnEnd;
	[BoxGroup("End")]public bool startMusicOnEnd;
	[BoxGroup("End")]public bool updateProgressOnEnd;
	[BoxGroup("End")]public Transform playerEndSpot;
	[BoxGroup("End")]public bool failSafeEndSpotVelocity;
	[BoxGroup("End")]public CutsceneContent playCutsceneOnEnd;
	[BoxGroup("End")]public Transform[] unParentOnEnd;
	[BoxGroup("End")]public Transform[] enableOnEnd;
	[BoxGroup("End")]public Transform newParentOnEnd;
	[BoxGroup("End")]public bool yieldUntilDialogueEnds;
	[BoxGroup("End")]public bool stopMusicOnSkip;
	[BoxGroup("End")]public UnityEngine.Events.UnityEvent eventOnEnd;
	[BoxGroup("etc")]public bool preventRumble;
	[BoxGroup("etc")]public bool preventSFX;
	[BoxGroup("etc")]public bool disableCinematicBars;
	#endregion
	#region Trigger
	[BoxGroup("Trigger")]public string dialogueIndex;
	[BoxGroup("Trigger")]public CutsceneTrigger.DIALOGUETYPE dialogueType;
	[BoxGroup("Trigger")]public bool checkProgressOnTrigger;
	[BoxGroup("Trigger")]public bool preventTriggerIfPlayerControlsInactive;
	[BoxGroup("Trigger")]public bool destroyIfSeen;
	[BoxGroup("Trigger")]public GameObject objectToDestroy;
	[BoxGroup("Trigger")]public bool setProgressBoolTrue;
	[BoxGroup("Trigger")]public ProgressReaderBase.ChoiceEnum progressChoice;
	[BoxGroup("Trigger")]public bool reActivateOnDialogueEnd;
	[BoxGroup("Trigger")]public bool playWhenArea2Complete;
	[BoxGroup("Trigger")]public bool loadSceneOnPlay;
	[BoxGroup("Trigger")]public string nextScene;
	public System.Action OnCutsceneFinish;
	public GameObject obj { get { return content.gameObject; } }
	public IEnumerable<Transform> cutscene { get { return content.GetComponentsInChildren<Transform>(true); } }

	#endregion
	#region Debug
	[BoxGroup("Debug")]public bool skipScene;
	
	[HideInInspector]
	public bool skippingCutsceneDialogue;
	[BoxGroup("Debug")]public bool breakOnStart;
	[BoxGroup("Debug")]public float debugTimestamp;
	#endregion
	#region Video
	private bool skipped;
	[BoxGroup("Video")]public List<string> videoClipNames;
	private bool yieldingForVideo;
	#endregion
	#region Visibility
	[BoxGroup("Visibility")]public CutsceneVisibilityHelper visibilityHelper;
	[BoxGroup("Visibility")]public bool affectVisiblityOnPlay;
	#endregion
	#region References
	public CinemachineBrain _cb;
	public CinemachineBrain cinemachineBrain
	{
		get
		{
			if(_cb == null && director.playableGraph.IsValid())
			{
				foreach(PlayableBinding binding in director.playableAsset.outputs)
					if(director.GetGenericBinding(binding.sourceObject) is CinemachineBrain brain)
					{
						_cb = brain;
						break;
					}
			}

			return _cb;
		}
	}
	public Transform _c;
	public Transform cam
	{
		get
		{
			return cinemachineBrain.transform;
		}
	}
	#endregion
	#region Caching
	public static List<CutsceneContent> currentCutscenes = new List<CutsceneContent>();
	public static bool resetHistory;
	public static bool TrueLevelLoad;
	#endregion

	public bool ff;
	[HideInInspector]
	public bool allScenesOver;

	public ICinemachineCamera currentVirtualCamBase;
	public CinemachineVirtualCamera currentVirtualCam;

	#region Startup
	public void Start()
    {
		if(replacePlayerWithPuppet)
        {
			if(Player.instance != null)
				InitializePlayerPuppet();
		}
		else if(setCameraOnStart)
        {
			if(lerpOnStart)
				LerpCamera();
			else
				SnapCamera();
        }

		if(activePlayerPuppet == null)
			actorSpots = GetComponentsInChildren<CutsceneActorSpot>(false);

		foreach(CutsceneActorSpot spot in actorSpots)
			spot.actorObject = spot.gameObject;
    }

	// Readies the director with the cutscene's timeline and finds its actor spots before it plays.
	public void PrepareContent()
	{
		director.playableAsset = playable;
		actorSpots = GetComponentsInChildren<CutsceneActorSpot>(true);
	}

	public void InitVisibilityOnAwake()
    {
	}

	public void SetAnimatorsToAlwaysAnimate()
	{
	}
	#endregion

	#region Event Callbacks
	public void OnEnable()
	{
		if(affectVisiblityOnPlay)
			visibilityHelper.PrepareCutscene();

		foreach(CutsceneContent cs in currentCutscenes)
        {
			if(cs.cutsceneRunning)
            {
				resetHistory = false;
				AdvanceFrame();
			}
        }
	}

	public void OnDisable()
	{
		if(affectVisiblityOnPlay)
			visibilityHelper.Reset();

		if(currentCutscenes.Contains(this))
			currentCutscenes.Remove(this);

		if(director != null && !Application.isEditor)
		{
			foreach(PlayableBinding poa in director.playableAsset.outputs)
			{
				if(poa.streamName == "Telegraph Track")
					director.SetGenericBinding(poa.sourceObject, Player.instance.animator);
				if(poa.streamName == "Signal Track")
					director.SetGenericBinding(poa.sourceObject, Player.instance.animator);
			}
		}
		
		CutsceneManager.TrackCutscene(this, false);
	}
	
	public void OnDestroy()
	{
		CutsceneManager.TrackCutscene(this, false);
	}

	public bool cutsceneRunning
	{
		get
		{
			return director != null && director.state == PlayState.Playing;
		}
	}

	[ContextMenu("Evaluate")]
	public void Evaluate()
    {
		if(director != null)
			director.Evaluate();
    }

	public void AdvanceFrame()
	{
		if(director == null)
			return;

		director.time = director.time + Time.deltaTime;
		director.Evaluate();
	}

	public static void OnCameraCut(CinemachineBrain brain)
    {
		foreach(CutsceneContent cs in currentCutscenes)
        {
			if(cs.isActiveAndEnabled && cs.overrideCinemachineBrain != null && cs.overrideCinemachineBrain == brain)
            {
				cs.cinemachineBrain.ManualUpdate();
				cs.cinemachineBrain.m_CameraCutEvent?.Invoke(brain);
            }
        }
    }
	#endregion

	public void InitializePlayerPuppet()
	{
		Player player = playerPuppet;

		player.input.enabled = false;
		player.GetComponentInChildren<Canvas>(true).gameObject.SetActive(false);

		playerPuppet.GetView().isPuppet = true;

		if(playerPuppet.shell == null)
			playerPuppet.TakeShell(Player.instance.currentShell);

		if(setCameraOnStart)
		{
			if(lerpOnStart)
				LerpCamera();
			else
				SnapCamera();
		}
	}

	public static bool hasActivePlayerPuppet
	{
		get
		{
			return activePlayerPuppet != null;
		}
	}

	#region Skipping
	public void SkipToNextScene()
	{
		director.time = director.playableAsset.duration - 0.1f;
	}

	[Button("Play", EButtonEnableMode.Always)]
	public void ForcePlay()
	{
		director.Play();
	}

	[Button("Pause", EButtonEnableMode.Always)]
	public void Pause()
	{
		director.Pause();
	}

	[Button("Resume", EButtonEnableMode.Always)]
	public void Resume()
	{
		director.Resume();
	}

	[Button("Skip to Debug Timestamp", EButtonEnableMode.Always)]
	public void SkipToDebugTimestamp()
	{
		director.time = debugTimestamp;
	}
	#endregion
	#region Playback
	public IEnumerator PlayCutsceneRoutine()
	{
		director.Play();

		while(director.state == PlayState.Playing)
			yield return new WaitForEndOfFrame();
	}
	#endregion

	public void StartPlayRoutine()
    {
		StartCoroutine(Play());
    }

	public IEnumerator Play()
	{
		skipped = false;
		
		if(preventRumble)
			GameManager.instance.ResetRumble();
			
		if(preventSFX)
			AudioManager.HaltEffects(true);

		if(director.playableAsset != playable)
			director.playableAsset = playable;
		
		CutsceneManager.TrackCutscene(this, true);
		director.Play();

		while(true)
		{
			if(director.state != PlayState.Playing)
				break;
			else
				yield return new WaitForEndOfFrame();
		}

		if(Application.isEditor)
			print("     Play ended...");
		CutsceneManager.TrackCutscene(this, false);
		
		if(visibilityHelper != null)
			visibilityHelper.Disable(Player.cutsceneContentsHidden);

		if(Player.instance != null)
		{
			Player.instance._bufferedAction.active = false;
			Player.instance.InputDirection = Vector3.zero;
		}

		var trueLevelLoad = TrueLevelLoad;

		if(cinemachineBrain != null && fadeOnEnd && trueLevelLoad)
		{
			TrueLevelLoad = false;

			while(cinemachineBrain.IsBlending)
				yield return new WaitForEndOfFrame();
		}
			
		if(yieldUntilDialogueEnds)
		{
			if(Application.isEditor)
				print("Yielding For Dialogue...");
			
			while(yieldingForDialogue)
				yield return new WaitForEndOfFrame();
			
			skippingCutsceneDialogue = true;

			if(Application.isEditor)
				print("Done.");
		}

		if(fadeOnEnd)
			yield return StartCoroutine(FinishRoutine());
		else
			Finish();

		ResetGameSpeed();

		if(preventSFX)
			AudioManager.HaltEffects(false);

		if(updateProgressOnEnd)
		{
			foreach(Player player in Player.list)
				ProgressManager.Instance.SetProgress(dialogueIndex);
		}
		
		foreach(Transform t in unParentOnEnd)
			t.SetParent(null);

		if(playCutsceneOnEnd != null)
		{
			if(!playCutsceneOnEnd.gameObject.activeSelf)
				playCutsceneOnEnd.gameObject.SetActive(true);
			
			StartCoroutine(playCutsceneOnEnd.Play());
		}

		if(startMusicOnEnd)
			AudioManager.ResetToCurrentLevelMusic();

		eventOnEnd.Invoke();
		OnCutsceneFinish?.Invoke();

		skippingCutsceneDialogue = false;
	}

	public bool yieldingForDialogue
	{
		get
		{
			if(DialogueManager.instance != null)
				return DialogueManager.instance.dialogueIsRunning;
			else
				return false;
		}
	}

	public void LoopUntilDialogueComplete(float time)
	{
		if(yieldingForDialogue)
			director.time = time;
	}

	#region Cameras
	public void HideSubtitle()
	{
		GUIManager.instance.subtitleText.gameObject.SetActive(false);
	}

	public void StartChatter(string index)
	{
	}
	#endregion
	#region Meat and Potatoes
	public void YieldForVideo(int index)
	{
		PlayVideo(videoClipNames[index]);
	}

	public void RumbleSmall()
	{
		if(Player.instance == null)
			return;

		if(GameManager.instance.canRumble)
			GameManager.instance.AddRumble(0.2f, 0.5f);

		DOVirtual.DelayedCall(0.5f, ()=>
		{
			if(Player.instance == null)
			{
				Debug.Log("Carryeon"); 
				return;
			}

			if(GameManager.instance.canRumble)
				GameManager.instance.ResetRumble();
		});
	}

	public void RumbleMedium()
	{
		if(Player.instance == null)
			return;

		if(GameManager.instance.canRumble)
			GameManager.instance.AddRumble(0.5f, 0.5f);

		DOVirtual.DelayedCall(0.5f, ()=>
		{
			if(Player.instance == null)
			{
				Debug.Log("Carryeon"); 
				return;
			}

			if(GameManager.instance.canRumble)
				GameManager.instance.ResetRumble();
		});
	}

	public void RumbleLarge()
	{
		if(Player.instance == null)
			return;

		if(GameManager.instance.canRumble)
			GameManager.instance.AddRumble(1, 0.5f);

		DOVirtual.DelayedCall(0.5f, ()=>
		{
			if(Player.instance == null)
			{
				Debug.Log("Carryeon"); 
				return;
			}

			if(GameManager.instance.canRumble)
				GameManager.instance.ResetRumble();
		});
	}

	// Plays a cutscene video by its name on the GUI's video player; yieldingForVideo holds until it ends.
	void PlayVideo(string clipName)
	{
		UnityEngine.Video.VideoPlayer player = GUIManager.instance.videoPlayer;
		yieldingForVideo = true;
		player.loopPointReached += v => yieldingForVideo = false;
		player.url = clipName;
		player.Play();
	}

	IEnumerator YieldForVideoRoutine(string videoClipName)
	{
		PlayVideo(videoClipName);

		while(yieldingForVideo && !ff)
		{
			if(currentCutscenes.Count > 0 && this == currentCutscenes[currentCutscenes.Count - 1])
				Time.timeScale = 1;

			yield return new WaitForEndOfFrame();
		}
		
		Time.timeScale = 1;
	}
	#endregion
	#region Cutscene Functions
	public void FadeAndFinish()
	{
		if(loadOnEnd && maintainCameraOnEnd)
		{
			CutsceneManager.cutsceneCameraPos = transform.GetChild(0).transform.position;
			CutsceneManager.cutsceneCameraRot = transform.GetChild(0).transform.rotation;
		}

		if(_runtimeBoundPlayables.Contains(director.playableAsset))
			ResetCamera(0.5f, Ease.OutQuad);

		if(fadeOnEnd)
			StartCoroutine(FinishRoutine());
		else
			Finish();
	}
	public virtual IEnumerator FinishRoutine()
	{
		ScreenFader.instance.tweenTime = 1f;
		ScreenFader.instance.fadeOut = true;

		while(!ScreenFader.instance.finished)
			yield return new WaitForEndOfFrame();

		Finish();

		if(Enemy.activeEnemies.Exists(e => e.aggro))
			EnemyManager.instance.ResetAllEnemies();
	}

	public void ResetCameraViaEvent(float tweenTime)
	{
		ResetCamera(tweenTime, Ease.OutQuad);
	}
	public void ResetCamera(float tweenTime, Ease easeType)
	{
		if(!director.playableGraph.IsValid())
		{
			Debug.LogError(name+"'s Playable Graph is Invalid...");
			return;
		}

		if(Player.instance != null)
			Player.instance.inCutscene = false;
		
		if(CameraController.instance != null)
		{
			for(int i = CameraController.instance.GetComponentsInChildren<CinemachineVirtualCameraBase>(true).Length - 1; i >= 0; i--)
				CameraController.instance.GetComponentsInChildren<CinemachineVirtualCameraBase>(true)[i].gameObject.SetActive(true);
		}
	}
	#endregion
	#region Repeatancy Functions
	#endregion
	#region Player Functions
	public void HidePlayerPuppet()
	{
		if(activePlayerPuppet == null)
			return;
		
		int requiredClearedLayers = 6;
		int clearedLayers = 0;

		for(int x = 0; x < requiredClearedLayers; ++x)
		{
			for(int i = PlayerPuppetObjectReferences.main.obj.Count - 1; i >= 0; i--)
			{
				GameObject g = PlayerPuppetObjectReferences.main.obj[i];

				switch(x)
				{
					case 0:
						if(g?.GetComponent<Renderer>() != null)
						{
							Material[] mats = g.GetComponent<Renderer>().sharedMaterials;

							for(int y = mats.Length - 1; y>=0; y--)
							{
								mats[y] = PlayerPuppetObjectReferences.main.puppetMaterials[y];
							}

							g.GetComponent<Renderer>().sharedMaterials = mats;

							++clearedLayers;
						}

						break;
					case 1:
						if(g?.GetComponent<TrailRenderer>())
						{
							g.GetComponent<TrailRenderer>().enabled = false;
							++clearedLayers;
						}
						break;
					case 2:
						if(g?.GetComponent<LineRenderer>())
						{
							g.GetComponent<LineRenderer>().enabled = false;
							++clearedLayers;
						}
						break;
					case 3:
						if(g?.GetComponent<ParticleSystemRenderer>())
						{
							g.GetComponent<ParticleSystemRenderer>().enabled = false;
							++clearedLayers;
						}
						break;
					case 4:
						if(g?.GetComponent<ParticleSystem>())
						{
							g.GetComponent<ParticleSystem>().Stop();
							++clearedLayers;
						}
						break;
					case 5:
						if(g?.GetComponent<Canvas>())
						{
							g.GetComponent<Canvas>().enabled = false;
							++clearedLayers;
						}

						break;
				}
			}
		}

		PlayerPuppetObjectReferences.main.puppetParticleMat.SetFloat("_Opacity", 0);
		activePlayerPuppet.GetView().meshRenderer.material.SetFloat("_Opacity", 0);
		activePlayerPuppet.GetView().meshRenderer.gameObject.SetActive(false);
	}

	public void ShowPlayerPuppet(bool visible)
	{
		if(hasActivePlayerPuppet)
			activePlayerPuppet.animator.gameObject.SetActive(visible);
	}

	public void SetPlayerTrigger(string trigger)
	{
		if(activePlayerPuppet == null)
			return;

		foreach(string t in puppetTriggers)
			activePlayerPuppet.animator.GetComponent<Animator>().ResetTrigger(t);

		activePlayerPuppet.animator.GetComponent<Animator>().SetTrigger(trigger);
	}
	#endregion
	#region Scene Functions
	public void SetPlayerToEndSpot()
	{
		Player player = Player.instance;

		if(activePlayerPuppet != null)
			player = activePlayerPuppet;

		DOVirtual.DelayedCall(0, ()=>{player.transform.position = playerEndSpot.position;});
	}

	public IEnumerator LockPlayerVelocityForSeveralFixedFrames(int frames, Player player)
	{
		for(int i=0; i < frames; ++i)
		{
			player.root.gameObject.GetComponent<Rigidbody>().velocity = Vector3.zero;
			yield return new WaitForFixedUpdate();
		}
	}

	public void ClearSubtitles()
	{
		GUIManager.instance.subtitleText.text = "";
	}

	public void Finish()
	{
		if(loadOnEnd && levelToLoadOnEnd != null)
			TrueLevelLoad = true;
		else
			TrueLevelLoad = false;

        if(updateProgressOnEnd)
        {
			foreach(Player player in Player.list)
            {
				FindObjectOfType<PlayerSpawnPoint>().MovePlayerToSpawnPoint();
            }
        }

		if(resetHistory)
			Level.DefaultNextRespawnData = default;

		if(loadOnEnd)
		{
			if(Level.instance == null || levelToLoadOnEnd.levelName != Level.instance.levelName)
			{
				foreach(Player p in Player.list)
					p.inCutscene = false;
				
				SceneLoader.instance.LoadScene(levelToLoadOnEnd.levelName);
			}
		}
	}

	public void WaterDroplets()
	{
	}

	public void UnParentObjects()
	{
        Transform newParent = newParentOnEnd;
        if(newParent == null)
			newParent = Player.instance.root;

		foreach(Transform obj in unParentOnEnd)
		{
			obj.parent = newParent;
			obj.localPosition = new Vector3(0,0,0);
		}
	}

	public void EnableObjectsOnEnd()
	{
		foreach(Transform obj in enableOnEnd)
			obj.gameObject.SetActive(true);
	}

	public void EnableCutsceneSpot(string name)
	{
		transform.Find(name).gameObject.SetActive(true);
	}

	public void DisableCutsceneSpot(string name)
	{
		if(transform.Find(name) != null)
			transform.Find(name).gameObject.SetActive(false);
		else
			print(name+" null.");
	}

	public void SetContentActive(bool active)
	{
		for(int i=0; i < content.childCount; ++i)
		{
			if(i == 0 && affectVisiblityOnPlay)
				continue;

			content.GetChild(i).gameObject.SetActive(active);
		}
	}
	#endregion
	#region Dialogue Functions
	public void StartDialogue(string index)
	{
		DialogueManager data = DialogueManager.instance;

		data.RunDialogueIndex(index);
	}

	public void ProgressDialogue()
	{
		DialogueManager.instance.EndCurrentLine();
	}
	#endregion
	#region General Functions
	public void Skip()
	{
		if(skipped)
		{
			Debug.Log("Skipped set to Active... Returning.");
			return;
		}

		skipped = true;

		bool csh = HUDManager.enableBossSkip;

		if(csh)
			HUDManager.enableBossSkip = false;

		StartCoroutine(FinishRoutine());

		if(playCutsceneOnEnd != null && stopMusicOnSkip)
			playCutsceneOnEnd.stopMusicOnStart = true;
		else if(startMusicOnEnd)
			AudioManager.ResetToCurrentLevelMusic();

		ScreenFader.instance.tweenTime = 0.4f;
		ScreenFader.instance.mediaColor = Color.black;

		GUIManager.instance.cutsceneMode = true;

		if(visibilityHelper != null)
			visibilityHelper.Disable(Player.cutsceneContentsHidden);

		AudioManager.CaptureMusic();

		skippingCutsceneDialogue = true;

		DialogueManager.instance.EndCurrentLine();
	}

	public void PlaySound(string path)
	{
		FMODUnity.RuntimeManager.PlayOneShot(path);
	}

	public void PlayAmbience(string path)
	{
		AudioManager.StartAmbience(path);
	}

	public void PlayMusic(string path)
	{
		AudioManager.StartAreaMusic(path);
	}

	public void Blackout(bool active)
	{
		if(active)
		{
			Player.instance.GetView().SetVisible(false);
			Player.instance.GetView().TurnInvisible();
			Player.instance.GetView().forkMR.enabled = false;
			Player.instance.GetView().entityVisible = false;
		}
		else
			Player.instance.GetView().SetVisible(true);
	}

	public void SetFog(bool active)
	{
		FindObjectOfType<FogEffect>().enabled = active;
		FindObjectOfType<FogEffect>().mat.SetFloat("_Intensity", 1);
	}

	public void StartMusic(string s)
	{
		AudioManager.StartAreaMusic(s);
	}

	public void StopMusic()
	{
		AudioManager.StopAllMusic();
	}

	public static void ChangeGameSpeed(float multiplier)
	{
		Time.timeScale = multiplier;
	}

	public void ResetGameSpeed()
	{
		Time.timeScale = 1;
	}

	[System.Obsolete("Cinemachine does this automatically")]
	public void UpdateFOV()
	{
	}

	public void OnDrawGizmosSelected()
	{
        Transform additionalContent = transform.Find("Additional Content");
        if(additionalContent != null)
		    additionalContent.gameObject.SetActive(true);
	}

	public void LerpCamera()
	{
		var prevBlend = cinemachineBrain.m_DefaultBlend.m_Style;
		cinemachineBrain.m_DefaultBlend.m_Style = CinemachineBlendDefinition.Style.Linear;
		cinemachineBrain.m_DefaultBlend.m_Time = 0.72f;
		cinemachineBrain.m_DefaultBlend.m_Style = prevBlend;
	}

	public void SnapCamera()
	{
		cinemachineBrain.m_DefaultBlend.m_Time = 0;
	}
	#endregion
}
#endregion
