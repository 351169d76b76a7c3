/*
 * Runs a fishing minigame for one InteractableEntity as a coroutine. FishingGameRoutine binds the
 * entity, shows the UI and starts an FMOD loop. Each frame it reads aim input, places the reticle,
 * samples the pull button and calls UpdateSuccess until state leaves InProgress. UpdateSuccess
 * compares two fish angles, accrues success and failure percentages and sets Success or Failure,
 * while Autofail and FinishGame push failure from outside. Any ending other than Success plays a
 * failure sequence, reports the state to the entity and destroys this object.
 * UpdatePotentialThrowTargets colours throw icons from the entity's difficulty stages.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Collections;
using DG.Tweening;
using NaughtyAttributes;
using FMODUnity;
using Rewired;

public partial class FishingUI : MonoBehaviour
{
    [BoxGroup("Object references"), Required]
    public GameObject uiObject;
    [BoxGroup("Object references"), Required]
    public Image targetCircle;
    public Sprite crosshairSprite1, crosshairSprite2;
    [Required]
    public GameObject noBarbedHookWarning;
    public InteractableEntity fishedEntity;

    /// <summary>
    /// InProgress keeps the routine looping; only Success skips the failure sequence and
    /// self-destruction.
    /// </summary>
    public enum STATE
    {
        InProgress,
        Success,
        Failure,
        Cancelled
    }

    public STATE state;
    /// <summary>
    /// When set, traveling reports true and the next UpdateSuccess ends the game as a success ahead
    /// of any failure check.
    /// </summary>
    public bool inkertonPull;


    [BoxGroup("Object references"), Required]
    public Rigidbody2D playerBarRB;

    [BoxGroup("Object references"), Required]
    public Rigidbody2D targetFishRB;

    [BoxGroup("Object references"), Required]
    public Image playerBarImage;

    [BoxGroup("Object references"), Required]
    public RectTransform fishingLine;

    [BoxGroup("Minigame Mechanics")]
    public float fishAccuracy = 3.0f;
    [BoxGroup("Minigame Mechanics")]
    public float playerForce = 1f;
    [BoxGroup("Minigame Mechanics")]
    public float failurePercentageIncreasePerSecond = 30.0f;
    [BoxGroup("Minigame Mechanics")]
    public float timeBeforeScoreStarts = 1.0f;
    [BoxGroup("Minigame Mechanics")]
    public float successPercentageDecreasePerSecond = 60.0f;
    [BoxGroup("Minigame Mechanics")]
    public Vector2 minMaxFishForce = new Vector2(1f, 1.4f);

    /// <summary>
    /// Read through successAngle, which adds 90 to both components.
    /// </summary>
    private Vector2 _currentSuccessAngle;

    [BoxGroup("Minigame Mechanics")]
    public Transform minigameJoystick;
    [BoxGroup("Minigame Mechanics")]
    public float minigameSuccessEnterAngle;
    [BoxGroup("Minigame Mechanics")]
    public float minigameSuccessExitAngle;
    [BoxGroup("Minigame Mechanics")]
    public Image theFish;
    [BoxGroup("Minigame Mechanics")]
    public Image theFishVFX;
    [BoxGroup("Minigame Mechanics")]
    public RectTransform fishOffset;
    [BoxGroup("Minigame Mechanics")]
    public float touchingFishDrag = 1.3f;
    [BoxGroup("Minigame Mechanics")]
    public float timeoutTime = 18;

    [BoxGroup("Minigame Juice")]
    public Animator anim;

    [BoxGroup("Minigame Juice")]
    public float minigameJoystickRadius;

    [BoxGroup("Minigame Juice")]
    public RectTransform line;

    [BoxGroup("Minigame Juice")]
    public RectTransform lineChild;

    [BoxGroup("Minigame Juice")]
    public RectTransform joystickLine;

    [BoxGroup("Minigame Juice")]
    public RectTransform joystickLineChild;

    [BoxGroup("Minigame Juice")]
    public Image lineImage;

    [BoxGroup("Minigame Juice")]
    public RectTransform center;

    [BoxGroup("Minigame Juice")]
    public RectTransform theFishHolder;
    [BoxGroup("Minigame Juice")]
    public RectTransform ring;

    [BoxGroup("Minigame Juice")]
    public AnimationCurve successCurve;
    [BoxGroup("Minigame Juice")]
    public Color successColor, failureColor;
    [BoxGroup("Minigame Juice")]
    public Gradient lineColor;
    [BoxGroup("Minigame Juice"), ColorUsage(false, true)]
    public Color tetherStartColor;
    [BoxGroup("Minigame Juice"), ColorUsage(false, true)]
    public Color tetherFailColor;
    [BoxGroup("Minigame Juice")]
    public Image range;
    [BoxGroup("Minigame Juice")]
    public Transform reel;

    public List<Image> potentialThrowIcons;
    /// <summary>
    /// The getter reads only the first icon and needs a non-empty list; the setter also resets
    /// every icon to the "Pizza" character colour.
    /// </summary>
    public bool potentialThrowIconsActive
    {
        get => potentialThrowIcons[0].gameObject.activeSelf;
        set
        {
            foreach(Image potentialThrowIcon in potentialThrowIcons)
            {
                potentialThrowIcon.gameObject.SetActive(value);
                potentialThrowIcon.color = CharacterColorManager.instance.GetCharacterColor("Pizza");
            }
        }
    }

    public void UpdatePotentialThrowTargets()
    {
        Debug.Log("hard pressed");
        // With no entity bound, every icon is hidden and the dart chance is left untouched.
        if (fishedEntity == null)
        {
            potentialThrowIconsActive = false;
            return;
        }

        potentialThrowIconsActive = true;

        // One icon per difficulty stage, e.g. 3 stages and 5 icons show icons 0 to 2.
        int potentialThrows = fishedEntity.catchDifficultyChange.Length;
        for (int i = 0; i < potentialThrowIcons.Count; i++)
        {
            potentialThrowIcons[i].gameObject.SetActive(i < potentialThrows);
        }

        // Stages already thrown to get a solid colour, and DOKill stops any pulse left from an
        // earlier call.
        for (int i = 0; i < fishedEntity.alreadyThrownToDifficultyIndex; i++)
        {
            potentialThrowIcons[i].DOKill();
            potentialThrowIcons[i].color = new Color32(249, 228, 147, 255);
        }

        // The next stage pulses endlessly unless it is the last stage: with 3 stages, index 1
        // pulses but index 2 does not.
        if (fishedEntity.alreadyThrownToDifficultyIndex < potentialThrows - 1)
        {
            potentialThrowIcons[fishedEntity.alreadyThrownToDifficultyIndex].DOColor(new Color32(249, 228, 147, 255), 0.25f).SetLoops(-1, LoopType.Yoyo);
            potentialThrowIcons[fishedEntity.alreadyThrownToDifficultyIndex].color = CharacterColorManager.instance.GetCharacterColor("Pizza");
        }

        // Sums dartAnglesRandomChange over the remaining stages, e.g. remaining values 0.1 and 0.2
        // give 0.3.
        fishDartRandomizeChance = 0;
        for(int i = fishedEntity.alreadyThrownToDifficultyIndex; i < fishedEntity.catchDifficultyChange.Length; i++)
        {
            fishDartRandomizeChance += fishedEntity.catchDifficultyChange[i].dartAnglesRandomChange;
        }
    }

    /// <summary>
    /// UpdateSuccess uses this to choose the fishOffset height; any DOTween on the reticle's
    /// rectTransform counts as traveling.
    /// </summary>
    public bool traveling
    {
        get
        {
            if (inkertonPull) return true;
            if (DOTween.IsTweening(targetCircle.rectTransform)) return true;
            return false;
        }
    }

    public float travelTime;

    [BoxGroup("Debug info"), SerializeField, ReadOnly]
    public float fishDartAngle = 0f;
    [BoxGroup("Debug info"), SerializeField, ReadOnly]
    public float fishTargetAngle = 0f;

    public const int minAngleChange = 30;
    float currentWaitTime = 0;
    float onTargetTick = 0;
    [SerializeField, ReadOnly]
    public bool darting;
    float sineTick = 0;
    [SerializeField, ReadOnly]
    public float currentFishVisualSpeed;
    float gameTimeStarted;

    [BoxGroup("Debug info"), SerializeField, ReadOnly]
    public float currentFishHolderAngle;
    Vector3 mousePos;

    float currentSuccessPercentage = 0;
    float currentFailurePercentage = 0;

    float prevFishHolderAngle;
    float fishTempAngle;

    [BoxGroup("Debug info"), SerializeField, ReadOnly]
    public float currentFishVelocity;

    float succeedingSpeedMod;

    float fishLookDir;

    bool pullingFish;

    public const float failureGraceTime = 0.15f;
    float failureGraceTick;

    [HideInInspector]
    public bool fishingInProgress
    {
        get
        {
            return state == STATE.InProgress; 
        }
    }

    public bool succeeded
    {
        get { return state == STATE.Success; }
    }
    public bool failed
    {
        get { return state == STATE.Failure; }
    }

    public Vector2 successAngle
    {
        get
        {
            return _currentSuccessAngle + new Vector2(90, 90);
        }
    }

    /// <summary>
    /// A fishedEntity that is not an Enemy makes the cast null, and reading stats then throws.
    /// </summary>
    public EnemyStats enemyStats
    {
        get
        {
            Entity entity = fishedEntity;
            Enemy enemy = entity as Enemy;

            return enemy.stats;
        }
    }

    public IEnumerator FishingGameRoutine(InteractableEntity fishedEntity)
    {
        state = STATE.InProgress;
        // Binds both ways, so the entity can reach this UI during the fight.
        this.fishedEntity = fishedEntity;
        fishedEntity.fishingUI = this;

        // One frame passes before the start time is stamped.
        yield return null;

        gameTimeStarted = Time.time;

        EnemyStats enemyStats = this.enemyStats;
        // E.g. a total wisdom of 3 waits 0.25 s; this wait counts toward timeBeforeScoreStarts and
        // timeoutTime because the start time is already set.
        if (enemyStats.aggroBehaviorFish == AggroBehaviorFish.Poisson) yield return new WaitForSeconds(1f / (1f + Player.instance.stats.totalWisdom()));

        UpdatePotentialThrowTargets();

        uiObject.SetActive(true);

        if (fishedEntity is TheFish fish) fish.anim.SetTrigger("Zone");

        Vector3 inputAngle = default;

        FMOD.Studio.EventInstance eventInstance = default;
        // Without an enabled first derigFX, eventInstance stays default, isValid is false at the
        // end, and nothing is stopped.
        if (fishedEntity.sfx.derigFX.Length > 0 && fishedEntity.sfx.derigFX[0].enabled)
        {
            eventInstance = RuntimeManager.CreateInstance(fishedEntity.sfx.derigFX[0].eventReference);

            // set the line param if it is needed
            if (enemyStats.fishingLineParameter.enable) eventInstance.setParameterByName(enemyStats.fishingLineParameter.parameterName, 0.0f);

            // set the general loop/speed param
            if (fishedEntity.sfx.derigFX[0].enable) eventInstance.setParameterByName(fishedEntity.sfx.derigFX[0].parameterName, 0.0f);

            eventInstance.start();
        }

        while (fishingInProgress)
        {
            // Yielding first means each pass sees a fresh frame, including the first pass after
            // setup.
            yield return null;

            ResetPhysicsBars();
           
            inputAngle = UpdateInput();
            UpdateStick();

            // A new AudioLoop starts every pass; it checks pullingFish before this pass samples
            // the button, so it sees the previous frame's value.
            StartCoroutine(AudioLoop());

            pullingFish = ReInput.players.GetPlayer(ReInput.mapping.DefaultRewiredPlayerIds[0]).GetButton("SelectRight");

            // True only when state had already left InProgress before the call, e.g. Cancelled
            // from outside; a state set inside the call still lets the audio update run before the
            // loop exits.
            if (UpdateSuccess(inputAngle)) continue;
            try
            {

                // Any exception while indexing derigFX or its parameter is caught and logged, once
                // per frame while it persists.
                if (fishedEntity.sfx.derigFX[fishedEntity.sfx._currentDerigFXIndex].enable)
                {
                    eventInstance.setParameterByName(fishedEntity.sfx.derigFX[fishedEntity.sfx._currentDerigFXIndex].parameterName, pullingFish ? 3.0f : 0.0f);
                    
                    // use the current audio for controlling the line param
                    if (enemyStats.fishingLineParameter.enable)
                    {
                        // Copies the loop parameter's current value into the line parameter so
                        // both track the pull.
                        eventInstance.getParameterByName(fishedEntity.sfx.derigFX[fishedEntity.sfx._currentDerigFXIndex].parameterName, out float currentValue);
                        eventInstance.setParameterByName(enemyStats.fishingLineParameter.parameterName, currentValue);
                    }

                }
            }
            catch
            {
                Debug.LogError("No fishing sfx set up for " + enemyStats.name + ", please set up the FXEmitter.derigFX field in the Inspector.");
            }
        }

        // Stops with fade-out and releases only an instance that was actually created.
        if (eventInstance.isValid())
        {
            eventInstance.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
            eventInstance.release();
        }

        // Success ends the routine here; the UI stays up and this object is not destroyed.
        if (state == STATE.Success)
        {
            yield break;
        }


        Vector2 newPos = new Vector2(fishingLine.anchoredPosition.x, -2555);
        // Twenty physics steps, i.e. 0.4 s at a 0.02 s fixed step.
        fishingLine.DOAnchorPos(newPos, 20 * Time.fixedDeltaTime).SetEase(AnimationCurve.EaseInOut(0f, 0f, 1f, 1f));
        ScreenFreezePoint screenFreezePoint = ScreenFreezePoint.New(0.1f, 0.1f, false);
        screenFreezePoint.DebugSource = "FishingUI";
        StartCoroutine(screenFreezePoint.DoScreenFreeze());
        // Two shakes, at 0 s and 0.1 s, each to a random offset within 64 units.
        DOVirtual.DelayedCall(0f, () => transform.localPosition = UnityEngine.Random.insideUnitCircle * 64f);
        DOVirtual.DelayedCall(0.1f, () => transform.localPosition = UnityEngine.Random.insideUnitCircle * 64f);
        AudioManager.PlayOneShot("failure", fishedEntity.gameObject);
        yield return new WaitForSeconds(0.5f);

        // Resets the line parameter globally on the Studio system rather than on the released
        // instance.
        RuntimeManager.StudioSystem.setParameterByName(enemyStats.fishingLineParameter.parameterName, 0f);

        // Realtime wait, so it runs even when timeScale is 0.
        yield return new WaitForSecondsRealtime(1.0f);
        uiObject.SetActive(false);

        switch (state)
        {
            case STATE.Cancelled:
                fishedEntity.FishFightCancel();
                break;
            case STATE.Failure:
                fishedEntity.FishFightFailure();
                break;
        }

        yield return new WaitForSeconds(1f);
        // The cursor is hidden before this object is destroyed, whichever input path had shown it.
        Cursor.visible = false;
        yield return null;
        Destroy(gameObject);
        yield break;
    }

    /// <summary>
    /// Advances failureGraceTick at twice scaled time while pulling, until it passes 0.18 or the
    /// post-increment counter allows 600 frames.
    /// </summary>
    public IEnumerator AudioLoop()
    {
        float backUpTimeout = 0;
        while (failureGraceTick <= 0.18f && pullingFish && backUpTimeout++ < 600)
        {
            yield return null;
            failureGraceTick += Time.deltaTime * 2f;
        }
    }

    /// <summary>
    /// The pad path returns the raw look axes; the mouse path reads back Transform.up, so it
    /// returns a unit vector from center toward the mouse.
    /// </summary>
    public Vector3 UpdateInput()
    {
        Vector3 inputAngle;
        if (!Player.instance.InputLastActiveMouseAndKeyboard() || UnityEngine.Input.mousePresent == false)
        {
            Cursor.visible = false;
            inputAngle = ReInput.players.GetPlayer(0).GetAxis2DRaw("LookHorizontal", "LookVertical");

            targetCircle.rectTransform.up = inputAngle;
        }
        else
        {
            // The cursor stays hidden while the weapon wheel canvas is active.
            Cursor.visible = weaponWheelCanvas.isActiveAndEnabled == false;

            mousePos = Input.mousePosition - center.position;

            targetCircle.rectTransform.up = mousePos;

            inputAngle = targetCircle.rectTransform.up;
        }
        return inputAngle;
    }

    /// <summary>
    /// The reticle is hidden only when there is neither a mouse nor a joystick.
    /// </summary>
    public void UpdateStick()
    {
        if (UnityEngine.Input.mousePresent == false && UnityEngine.Input.GetJoystickNames().Length == 0) targetCircle.gameObject.SetActive(false);

        // E.g. radius 100 and up (0,1) put the reticle 100 units above center.
        targetCircle.rectTransform.position = (Vector2)(center.position + targetCircle.rectTransform.up * minigameJoystickRadius);
    }

    public bool UpdateSuccess(Vector3 inputAngle)
    {
        bool closeEnough;

        // C# % keeps the sign, so both angles are reduced, then given the same 720 offset; stored
        // values stay between 360 and 1080, and their difference is unchanged.
        fishDartAngle %= 360;
        fishTargetAngle %= 360;

        fishTargetAngle += 360*2;
        fishDartAngle   += 360*2;

        // Plain difference under 5 degrees, e.g. 10 and 13 count as close.
        closeEnough = Mathf.Abs(fishTargetAngle - fishDartAngle) < 5;

        // if taking too long, reduce fish accuracy
        if (Time.time > gameTimeStarted + timeoutTime)
        {
            // The snap makes closeEnough true from the next call, since this call's value is
            // already computed.
            fishTargetAngle = fishDartAngle;
        }

        if (fishingInProgress)
        {
            // The fishOffset height eases to 105 when idle and to 45 while traveling; SetLink ends
            // each tween with that object.
            if (!traveling)
            {
                fishOffset.DOComplete(false);
                fishOffset.DOSizeDelta(new Vector2(0, 105), 0.25f).SetEase(successCurve).SetLink(fishOffset.gameObject);
            }
            else fishOffset.DOSizeDelta(new Vector2(0, 45), 0.25f).SetEase(successCurve).SetLink(fishOffset.gameObject);

            // Order matters: an inkerton pull wins, then failure at 99% or an entity health of 0,
            // then scoring.
            if (inkertonPull)
            {
                state = STATE.Success;
                fishedEntity.FishFightSuccess();
            }
            else if (currentFailurePercentage >= 99 || fishedEntity.health <= 0)
            {
                state = STATE.Failure;
                fishedEntity.FishFightFailure();
            }
            else if (gameTimeStarted + timeBeforeScoreStarts < Time.time && closeEnough)
            {
                // E.g. succeedingSpeedMod 0, Evaporation 1 and songbirdLevel 0 give 1/1/2 = 0.5
                // per frame; a non-zero mod divides that by 10.
                currentSuccessPercentage += 1.0f / (succeedingSpeedMod != 0 ? 10.0f : 1.0f) / (enemyStats.Evaporation + Player.instance.stats.songbirdLevel + 1);
                // A pull while the MinigameReduce axis is at rest adds 3 failure and 1.5 success;
                // after the timeout it adds 2 more success, otherwise the reel rises 0.2.
                if (pullingFish && ReInput.players.GetPlayer(ReInput.mapping.DefaultRewiredPlayerIds[0]).GetAxisRaw("MinigameReduce") == 0)
                {
                    currentFailurePercentage += 3.0f;

                    currentSuccessPercentage += 1.5f;

                    if (Time.time > gameTimeStarted + timeoutTime)
                    {
                        currentSuccessPercentage += 2f;
                    }
                    else
                    {
                        Vector3 reelPos = reel.localPosition;
                        reelPos.y += 0.2f;
                        reel.localPosition = reelPos;
                    }
                }
            }
            else
            {
                // Both decay proportionally, e.g. success 50 drops to 49 and failure 40 to 39.5.
                currentSuccessPercentage -= currentSuccessPercentage / 50.0f;
                currentFailurePercentage -= currentFailurePercentage / 80.0f;

            }
            currentSuccessPercentage = Mathf.Clamp(currentSuccessPercentage, 0.0f, 100.0f);
            currentFailurePercentage = Mathf.Clamp(currentFailurePercentage, 0.0f, 100.0f);
            // E.g. success 60 and failure 20 give t 0.4; failure at or above success gives white
            // because Lerp clamps t.
            Color targetColor = Color.Lerp(Color.white, new Color32(125, 212, 74, 255), (currentSuccessPercentage - currentFailurePercentage) / 100.0f);
            // A range tween, with its sound, starts only when the colour differs, the success
            // curve at the elapsed time has reached 1, and no range tween is running.
            if (targetColor != range.color && successCurve.Evaluate(Time.time - gameTimeStarted) >= 1 && !DOTween.IsTweening(range)) 
            {
                range.DOColor(targetColor, 0.25f);
                AudioManager.PlayOneShot("minigameRange");
            }

            ImageDetail detail = targetCircle.GetComponent<ImageDetail>();

            if (closeEnough)
            {
                // ImageDetail index 1 marks the reticle as on target, 0 as off.
                detail.whatSpriteToUse = 1;
            }
            else
            {
                detail.whatSpriteToUse = 0;
            }

            currentFailurePercentage = Mathf.Clamp(currentFailurePercentage, 0, 100);
            currentSuccessPercentage = Mathf.Clamp(currentSuccessPercentage, 0, 100);

            // False means the game was in progress when the call began, even if this call just
            // ended it.
            return false;
        }

        return true;
    }

    public void Autofail()
    {
        // Far above the clamp; the next UpdateSuccess sees at least 99 before clamping and sets
        // Failure.
        currentFailurePercentage = 200000;
    }

    /// <summary>
    /// With a GUIManager, failure arrives through the next UpdateSuccess; without one, state is set
    /// directly and the loop ends at its next check.
    /// </summary>
    public void FinishGame(bool disableUI = true)
    {
        if (GUIManager.instance) Autofail();
        else
        {
            currentFailurePercentage = 100;
            state = STATE.Failure;
        }
    }
}
