/*
 * Drives the in-game HUD: player health, shell and umami bars, affliction bars, currency counters,
 * passenger portraits, the shell ability prompt, compass icons, enemy and boss health bars,
 * tutorial side prompts and a demo countdown. Most values are read on demand from Stat,
 * PlayerShell.local and Player.instance, so callers change game state first and then call the
 * matching Update or Set method. Each frame, Update turns the compass with the camera's yaw,
 * switches the loading prompt, drops destroyed enemy bars and adds compass icons for new magnets
 * and the player corpse. OnEnable clears per-scene state and subscribes SceneCheck to scene loads,
 * and OnDisable unsubscribes it.
 */
using System;
using System.Collections.Generic;
using SC.ParkourLocomotion;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TMPro;
using System.Collections;
using System.Linq;
using DG.Tweening;
using FreakyFly;
using UITools;
using Unity.Mathematics;
using UnityEngine.PlayerLoop;

using UnityEngine.Rendering.PostProcessing;

using UnityEngine.UIElements;
using Button = UnityEngine.UI.Button;
using Image = UnityEngine.UI.Image;
using Ray = UnityEngine.Ray;
using Slider = UnityEngine.UI.Slider;
using Toggle = UnityEngine.UI.Toggle;

public partial class HUDManager : MonoBehaviour
{
    public Canvas canvas;

    [BoxGroup("Bars")] public UIBar healthBar;
    [BoxGroup("Bars")] public UIBar shellBar;
    [BoxGroup("Shell")] public Image shellIcon;

    [BoxGroup("Bars")] public Animator bottomLeftAnim;

    [BoxGroup("Shell")] public Animator shellAbilityAnim;
    [BoxGroup("Shell")] public GameObject shellAbilityIconHolder;
    [BoxGroup("Shell")] public TextMeshProUGUI shellAbilityName;
    [BoxGroup("Shell")] public TextMeshProUGUI shellAbilityPrompt;
    [BoxGroup("Shell")] public TextMeshProUGUI shellDEF;

    [BoxGroup("Stowaways")] public Image[] passengers;
    [BoxGroup("Stowaways")] public Sprite noPassengerSprite;
    [BoxGroup("Stowaways")] public Color defaultStowawayColor;

    [BoxGroup("Bars")] public UIBar armorRegenBar;

    /// <summary>
    /// Both umami bars are set up in InitStatBars with the current umami and 30 as the second
    /// argument.
    /// </summary>
    [BoxGroup("Bars")] public MultiUIBar umamiBar;
    [BoxGroup("Bars")] public MultiUIBar housewarmingUmamiBar;
    [BoxGroup("Bars")] public GameObject umamiChargeHolder; 
    //afflictions
    [BoxGroup("AfflictionBars")] public UIBar fearAfflictionBar;
    [BoxGroup("AfflictionBars")] public UIBar gunkAfflictionBar;
    [BoxGroup("AfflictionBars")] public UIBar poisonAfflictionBar;
    [BoxGroup("AfflictionBars")] public UIBar hypnosisAfflictionBar;
    [BoxGroup("AfflictionBars")] public UIBar scourAfflictionBar;
    [BoxGroup("AfflictionBars")] public UIBar bleachAfflictionBar;
    [BoxGroup("Shell")] public GameObject shellWarning;
    
    /// <summary>
    /// Animator parameter names. Active is set true on shellAbilityAnim when the shell ability is
    /// locked and false when it can be used.
    /// </summary>
    public const string activeParam = "Active";
    public const string openParam = "Open";
    public const string shellEquippedParam = "ShellEquipped";
    [BoxGroup("Transforms")] public Transform enemyHealthBarTF;
    [BoxGroup("Transforms")] public Transform npcChatBubblesTF;
    [BoxGroup("Transforms")] public Transform bossHealthBarTF;
    [BoxGroup("Transforms")] public Transform interactablesTF;
    /// <summary>
    /// SpawnEnemyHealthBar fills this list, UpdateEnemyHealthBars removes destroyed entries from
    /// it, ResetHUD replaces it, and RefreshUIBars writes the same amount to every entry.
    /// </summary>
    public List<EnemyHealthBar> enemyHealthBars = new List<EnemyHealthBar>();
    [BoxGroup("Prefabs")] public GameObject bossHealthBarPrefab;
    [BoxGroup("Prefabs")] public GameObject enemyHealthBarPrefab;
    /// <summary>
    /// Only one boss bar is tracked: each SpawnBossHealthBar call overwrites this reference, and
    /// ResetHUD clears it.
    /// </summary>
    [BoxGroup("Prefabs"), ReadOnly] public BossHealthBar activeBossHealthBar;
    [BoxGroup("Counters")] public TextMeshProUGUI clipsText;
    [BoxGroup("Counters")] public TextMeshProUGUI addedClipsText;
    [BoxGroup("Counters")] public TextMeshProUGUI umamiCrystalText;
    [BoxGroup("Counters")] public TextMeshProUGUI drinkText;
    [BoxGroup("Counters")] public TextMeshProUGUI fishinglineText;
    [BoxGroup("Counters")] public GameObject drinkObject, fishingLineObject;
    [BoxGroup("Counters")] public Image drinkImage;
    [BoxGroup("Counters")] public RectTransform clipsCounterRect, umamiCounterRect;
    [BoxGroup("Notifications")] public Notification tutorialNotification, itemNotification;
    [BoxGroup("Umami Technique")] public GameObject umamiAbilityObject;
    [BoxGroup("Umami Technique")] public Image umamiAbilityIcon, umamiAbilitySwapIcon;
    [BoxGroup("Umami Technique")] public GameObject umamiAbilitySwapOption;
    [BoxGroup("Umami Technique")] public TextMeshProUGUI umamiAbilityPrompt, umamiAbilitySwapPrompt;
    [BoxGroup("Umami Technique")] public Animator umamiTechniques;
    [BoxGroup("Misc")] public Animator autosaveWheel;
    public GameObject loadingPrompt;
    [BoxGroup("Compass")] public Transform compassTransform, compassRose, compassArrow;
    [BoxGroup("Compass")] public Transform[] NSEW;
    [BoxGroup("Compass")] public CompassIcon compassIconPrefab, compassCorpseIcon;
    [BoxGroup("Tutorial"), Required] public Transform tutorialPromptContainer;
    [BoxGroup("Tutorial"), Required] public TutorialSidePrompt tutorialSidePromptPrefab;
    [BoxGroup("Demo")] public TextMeshProUGUI demoTimer, skipToBossFight;
    public static bool teleportedToBossAlready = false;
    public bool debugBars;
    /// <summary>
    /// Update applies this flag every frame to every EnemyHealthBar in the scene, inactive ones
    /// included. enableBossSkip is static, so it outlives this component and is shared across
    /// scenes.
    /// </summary>
    public bool enemyBarsActive = false;    [ReadOnly] public static bool enableBossSkip = false;

    /// <summary>
    /// When true, UpdateCompass keeps the compass object active even if the HUD object itself is
    /// inactive.
    /// </summary>
    [HideInInspector]
    public bool compassUnderMagnet = false;

    /// <summary>
    /// Static, so the choice survives scene loads. Portraits are looked up at inventory type index
    /// + 1, so the default of 1 maps to inventory type 2, the same type UpdatePassengers shows in
    /// slot 0.
    /// </summary>
    public static int currentUmamiTechIndex = 1;

    public Sprite summonShellSprite;
    public Color summonShellColor;
    /// <summary>
    /// Set by RefreshHUD when an umami bottle is equipped.
    /// </summary>
    public Coroutine drinks;

    /// <summary>
    /// The counter animation code uses these counters and tweens. ResetHUD kills the clips sequence
    /// and tweener and clears both showing flags.
    /// </summary>
    public int tempClips;
    public int tempUmami;
    public int tempAddedClips;
    public float displayingClips;
    public float displayingUmami;
    public Sequence clipsSequence;
    public Tweener clipsTweener;
    public bool clipsCounterShowing;
    public Sequence umamiSequence;
    public Tweener umamiTweener;
    public bool umamiCounterShowing;
    public List<TutorialSidePrompt> sidePrompts = new List<TutorialSidePrompt>();
    // What GUIManager shows and hides with the HUD.
    public Transform parent { get { return canvas.transform; } }

    // The player's health bar follows their health; it is laid out anew when the maximum changes.
    public void UpdateHealthBar(float health, float max)
    {
        // The comparison uses rounded values. For example, with max 99.6 and a bar max of 100 the
        // bar is not rebuilt, and health 42.4 becomes 42, which is written only if the bar does
        // not already hold 42.
        if (healthBar.maxAmount != Mathf.RoundToInt(max))
            healthBar.InitBar(health, max);
        else if (healthBar.currentAmount != Mathf.RoundToInt(health))
            healthBar.SetAmount(Mathf.RoundToInt(health));
    }

    public void Awake()
    {
        // tempClips is 20000 when an NPC_Shopkeeper is in the scene, otherwise 0, and tempUmami
        // follows the same rule for an UmamiCrystal.
        tempClips = FindObjectOfType<NPC_Shopkeeper>() ? 20000 : 0;
        tempUmami = FindObjectOfType<UmamiCrystal>() ? 20000 : 0;
        
        Debug.Log("Temp clips: " + tempClips);
        Debug.Log("Temp umami: " + tempUmami);
    }

    public void OnEnable()
    {
        //updates the hud based on the current status
        ResetHUD();
        // Paired with the unsubscribe in OnDisable, so repeated enable and disable cycles do not
        // stack handlers.
        SceneManager.sceneLoaded += SceneCheck;
    }

    public void OnDisable()
    {
        SceneManager.sceneLoaded -= SceneCheck;
    }

    public void Start()
    {
        // Both notifications start hidden.
        itemNotification.gameObject.SetActive(false);
        tutorialNotification.gameObject.SetActive(false);
    }

    public void RefreshHUD()
    {
        // The drink counter is hidden for each accessory until an UmamiBottle is found, which
        // shows it, starts the flash routine and ends the loop. With no equipped accessories the
        // counter keeps whatever state it had.
        foreach (PlayerAccessory pa in PlayerAccessoryManager.Get().equippedAccessories)
        {
            if (pa.unlockable.unlockType == UnlockableData.Unlockable.UmamiBottle)
            {
                drinkObject.gameObject.SetActive(true);
                drinks = StartCoroutine(FlashDrinkRoutine());
                break;
            }
            else
                drinkObject.gameObject.SetActive(false);
        }

        // The same search, for the FishingLine counter.
        foreach (PlayerAccessory pa in PlayerAccessoryManager.Get().equippedAccessories)
        {
            if (pa.unlockable.unlockType == UnlockableData.Unlockable.FishingLine)
            {
                fishingLineObject.gameObject.SetActive(true);
                UpdateFishinglineText();
                break;
            }
            else
                fishingLineObject.gameObject.SetActive(false);
        }

        UpdateCurrencyText(0);
        UpdateStatusEffects();
        UpdateUmamiTechniqueIcons();
    }

    public void ResetHUD()
    {
        // A fresh list drops references to the previous scene's bars without destroying them.
        enemyHealthBars = new List<EnemyHealthBar>();
        // Only the sequence is tested, but both the sequence and the tweener are killed.
        if (clipsSequence != null)
        {
            DOTween.Kill(clipsSequence);
            DOTween.Kill(clipsTweener);
        }

        activeBossHealthBar = null;
        clipsCounterShowing = false;
        umamiCounterShowing = false;
        addedClipsText.enabled = false;
        // Side prompts from the previous state are destroyed along with the rest of the reset.
        DestroyAllTutorialSidePrompts();
    }

    public void Update()
    {
        Transform compassParent = compassTransform;
        Vector3 relative = Vector3.zero;


        if (compassParent)
        {
            // The camera yaw counter-rotates the rose and arrow. For example, a yaw of 90 degrees
            // turns both to -90 around Y. When there is no compass transform, relative stays zero
            // and both are left unrotated.
            relative = SC.ParkourLocomotion.ParkourUtility.GetMainCamera().transform.localRotation.eulerAngles;
            foreach (Transform tran in NSEW)
            {
                // The N, S, E and W markers are moved onto the compass centre every frame.
                tran.transform.position = compassParent.transform.position;
            }
        }

        compassRose.localRotation = Quaternion.Euler(0, -relative.y, 0);
        compassArrow.localRotation = Quaternion.Euler(0, -relative.y, 0);

        // While the player is not parented under the compass transform, the "Loading Area Handler"
        // object follows LevelDirector.isLevelLoading. Otherwise the loadingPrompt field is
        // hidden, and that is a different object.
        if (!Player.instance.transform.IsChildOf(compassParent.transform))
        {
            HUDManager.SetLoadingPrompt(LevelDirector.instance.isLevelLoading);
        }
        else
        {
            loadingPrompt.SetActive(false);
        }

        UpdateEnemyHealthBars();
        UpdateCompass();
    }

    public void UpdateEnemyHealthBars()
    {
        // Including inactive bars lets bars hidden earlier be shown again once enemyBarsActive
        // turns true.
        EnemyHealthBar[] enemyBars = FindObjectsOfType<EnemyHealthBar>(true);
        List<EnemyHealthBar> deathbars = new List<EnemyHealthBar>();

        // Destroyed Unity objects compare equal to null. They are collected first and removed
        // afterwards because a List cannot be changed while it is being enumerated.
        foreach (EnemyHealthBar bar in enemyHealthBars)
        {
            if (bar == null)
            {
                deathbars.Add(bar);
                continue;
            }
        }

        foreach (EnemyHealthBar bar in deathbars)
        {
            enemyHealthBars.Remove(bar);
        }

        foreach (EnemyHealthBar enemyBar in enemyBars)
        {
            enemyBar.gameObject.SetActive(enemyBarsActive);
        }
    }

    public void SetEnemyHealthBars(bool choice)
    {
        // Takes effect on the next Update, which pushes the flag to every bar.
        enemyBarsActive = choice;
    }

    /// <summary>
    /// Turns on the boss-skip flag and its HUD button, records the choice in CrabFile.current,
    /// queues three notices and starts a real-time countdown.
    /// </summary>
    public void TestFlyToBossDemo(TimeSpan time)
    {
        enableBossSkip = true;
        skipToBossFight.gameObject.SetActive(true);
        // nameof gives the key string "TestFlyToBossDemo", which is stored with the value 1.
        CrabFile.current.SetInt(nameof(TestFlyToBossDemo), 1);

        tutorialNotification.StopAllPreviousCoroutines();
        tutorialNotification.SpawnPrompt("Over! Act 2 of the Demo is a tech demo of Boss 2: The Windswept Dome.", PromptTimer.FIXED, 5);
        tutorialNotification.SpawnPrompt("Select the icon on the HUD to disable this function.", PromptTimer.FIXED, 5);
        tutorialNotification.SpawnPrompt("Souls lost on the towerlair fight at the beginning will NOT synchronize with Act 2.", PromptTimer.FIXED, 5);

        demoTimer.gameObject.SetActive(true);
        // The timer coroutine is handed SetTimerTime as the per-tick display and a closure that
        // hides the timer.
        StartCoroutine(TimerRepeater_RealTime(time, SetTimerTime, () => { demoTimer.gameObject.SetActive(false); }));
    }

    public void DisableFlyingToBoss()
    {
        tutorialNotification.SpawnPrompt("Disabled Act 2 Boss Demo Skip", PromptTimer.FIXED, 5);
        tutorialNotification.SpawnPrompt("Skipping to the demo now requires completing the offline tutorial.", PromptTimer.FIXED, 5);

        tutorialNotification.StopAllPreviousCoroutines();
        tutorialNotification.SpawnPrompt("You will go to the start in 1 minute.", PromptTimer.FIXED, 5);
        // The WaitForSeconds helper is handed the checkpoint move and 60, matching the one-minute
        // notice.
        StartCoroutine(WaitForSeconds(GameManager.instance.MoveToLatestCheckpoint, 60));
        
    }

    public void SetTimerTime(TimeSpan time)
    {
        // Shows whole total minutes and two-digit seconds. For example, 1 h 5 min 7 s shows as
        // "65:07".
        demoTimer.text = (int)time.TotalMinutes + ":" + time.Seconds.ToString("00");
    }

    public void UpdateCompass()
    {
        Transform compassParent = compassTransform;
        compassParent.gameObject.SetActive(compassUnderMagnet || gameObject.activeSelf);

        // An icon whose target is gone is removed. The `!comp.target` test also catches destroyed
        // Unity objects.
        foreach (var comp in compassParent.gameObject.GetComponentsInChildren<CompassIcon>(true))
        {
            if (comp)
            {
                if (!comp.target || comp.target == null)
                {
                    comp.RemoveCompassIcon();
                }
            }
        }

        foreach (var item in FindObjectsOfType<Magnetic>())
        {
            if (item.magnet)
            {
                // Magnet icons are named after their object plus "Magnet", and lookup is by that
                // name among direct children. Each magnet object therefore gets one icon, and
                // objects that share a name share an icon.
                CompassIcon compassIcon = compassParent.Find(item.gameObject.name + "Magnet")?.GetComponent<CompassIcon>();
                if (compassIcon)
                {
                    continue;
                }
                else
                {
                    // Magnet icons use the prefab's own sprite and a maximum distance of 10000.
                    AddCompassIcon(item.gameObject, compassIconPrefab.icon.sprite, 10000).name = item.gameObject.name + "Magnet";
                }
            }
        }

        if (FindObjectOfType<PlayerCorpse>())
        {
            // At most one corpse icon exists, found by the name "Corpse". The early return is safe
            // because this is the last step of the method.
            CompassIcon compassIcon = compassParent.Find("Corpse")?.GetComponent<CompassIcon>();
            if (compassIcon)
            {
                return;
            }
            else
            {
                compassIcon = Instantiate(compassCorpseIcon);
                compassIcon.target = FindObjectOfType<PlayerCorpse>().gameObject;
                compassIcon.transform.SetParent(compassParent);
                compassIcon.transform.localPosition = new Vector3(0, 0, 0);
                compassIcon.gameObject.name = "Corpse";
                compassIcon.gameObject.SetActive(true);
            }
        }
    }

    public CompassIcon AddCompassIcon(GameObject target, Sprite sprite, float maxDistance)
    {
        Transform compassParent = compassTransform;
        // overrideSprite is set rather than sprite, so the prefab's sprite stays underneath. The
        // icon is returned so the caller can rename it.
        CompassIcon compassIcon = Instantiate(compassIconPrefab);
        compassIcon.target = target;
        compassIcon.icon.overrideSprite = sprite;
        compassIcon.transform.SetParent(compassParent);
        compassIcon.transform.localPosition = new Vector3(0, 0, 0);
        compassIcon.gameObject.SetActive(true);
        compassIcon.maxTargetDistance = maxDistance;
        return compassIcon;
    }

    public void UpdateStatusEffects()
    {
        if (Stat(StatDatabase.BLACKOUTDEBUFF) == 0)
        {
            // The vignette child is found by the name "Blackout Vignette" on each call and is
            // shown whenever BLACKOUTDEBUFF is non-zero.
            transform.Find("Blackout Vignette").GetComponent<Image>().enabled = false;
        }
        else
        {
            transform.Find("Blackout Vignette").GetComponent<Image>().enabled = true;

        }
    }

    public void NewShellDiscovered(Sprite icon)
    {
        // The previous sprite is kept so DOFlexibleSprint can animate from the old icon to the new
        // one over 0.5.
        Sprite prev = shellIcon.sprite;
        shellIcon.enabled = true;
        shellIcon.sprite = icon;
        shellIcon.rectTransform.DOFlexibleSprint(prev, icon, 0.5f);
    }

    public void NotifyShellDamaged()
    {
    }

    public void UpdatePassengers()
    {
        // Slot i shows inventory type i + 2, so the four slots cover types 2 to 5. All slots are
        // emptied when there is no local shell.
        for (int i = 0; i < 4; i++)
        {
            if (PlayerShell.local != null && PlayerShell.local.HasItemFromInventoryType(i + 2))
            {
                SetPassengerSprite(i);
            }
            else
            {
                SetPassengerSpriteEmpty(i);
            }
        }
    }

    public void SetPassengerSprite(int i)
    {
        // Requires a passenger of that type to exist, because the Find result is dereferenced;
        // UpdatePassengers checks this first. The colour is converted to linear, then its alpha is
        // forced to 1, and the portrait is scaled to 0.8.
        passengers[i].sprite = PlayerShell.local.passengerInventory.Find(x => x.inventoryType == i + 2)
            .portrait;
        passengers[i].color =
            PlayerShell.local.passengerInventory.Find(x => x.inventoryType == i + 2).color.ConvertTo(
                ColorSpace.Linear);
        passengers[i].rectTransform.localScale = new Vector3(.8f, .8f, .8f);
        passengers[i].color = new Color(passengers[i].color.r, passengers[i].color.g, passengers[i].color.b, 1);
    }

    public void SetPassengerSpriteEmpty(int i)
    {
        passengers[i].sprite = null;
        passengers[i].color = defaultStowawayColor;
    }

    /// <summary>
    /// Update umami technique icons from the passenger slots
    /// </summary>
    public void UpdateUmamiTechniqueIcons()
    {
        // If no passenger matches, the null-conditional and ?? fall back to noPassengerSprite. The
        // swap icon is set only when another passenger exists, and the swap option is hidden on
        // every refresh.
        umamiAbilityIcon.sprite = PlayerShell.local.passengerInventory.Find(a => a.inventoryType == (currentUmamiTechIndex + 1))?.portrait ?? noPassengerSprite;
        if (nonCurrentUmamiTechIndex != -1)
        {
            umamiAbilitySwapIcon.sprite = PlayerShell.local.passengerInventory.Find(a => a.inventoryType == (nonCurrentUmamiTechIndex + 1)).portrait;
        }
        umamiAbilitySwapOption.SetActive(false);
    }

    public static int nonCurrentUmamiTechIndex
    { get
        {
            // Scans inventory types 2 to 5, skips the type the current index points at, and
            // returns the first owned type minus 1 to convert back to index space, or -1 if there
            // is none. For example, with current index 1 and types 2 and 4 owned, it returns 3.
            for (int i = 2; i <= 5; i++)
            {
                if (currentUmamiTechIndex + 1 != i && PlayerShell.local.HasItemFromInventoryType(i))
                {
                    return i-1;
                }
            }
            return -1;
        }
    }

    public void SwapUmamiTechniques(bool swapped)
    {
        // A swap always moves to the lowest other owned type. With types 2, 3 and 4 owned,
        // repeated swaps therefore alternate between indices 1 and 2. Passing false only refreshes
        // the icons.
        currentUmamiTechIndex = swapped ? nonCurrentUmamiTechIndex : currentUmamiTechIndex;

        UpdateUmamiTechniqueIcons();
    }

    public void FlashUmamiTechniques()
    {
        // A normalized time of 0 restarts the flash even if it is already playing.
        umamiTechniques.Play("TutorialFlash", -1, 0);
    }

    public void InitStatBars(int health, int shell, int umami)
    {
        healthBar.InitBar(health);
        shellBar.InitBar(shell);
        // The armor regen bar always starts empty, whatever stats the player has.
        armorRegenBar.InitBar(0);
        umamiBar.InitBar(umami, 30);
        housewarmingUmamiBar.InitBar(umami, 30);
    }

    public void SetShell(Shell shell)
    {
        //bars defaults
        if (shell != null)
        {
            // A null shell leaves the bars and icon untouched. The animator flag and the ability
            // text follow Player.instance.shell instead of the argument.
            healthBar.InitBar(shell.health);
            shellBar.InitBar(shell.stats.defStat);

            shellIcon.enabled = true;
            shellIcon.sprite = shell.stats.shellCollectable.GetIcon();
        }

        shellAbilityAnim.SetBool(shellEquippedParam, Player.instance.shell != null);

        if (Player.instance.shell != null)
            UpdateShellAbilityText();
    }

    public void UpdateShellAbilityText()
    {
        // Requires Player.instance.shell to be set. Each move maps to an input icon through F.Icon
        // and a lowercase name, and unknown moves fall through to "none". Usability is refreshed
        // afterwards.
        switch (Player.instance.shell.shellMove)
        {
            case ENUMS.SHELLMOVES.AIR_SHELL_COLLISION:
                shellAbilityPrompt.text = F.Icon("ShellEvent");
                shellAbilityName.text = "Sea Shot".ToLower();
                break;
            case ENUMS.SHELLMOVES.LIFT:
                shellAbilityPrompt.text = F.Icon("ShellEvent");
                shellAbilityName.text = "Attract".ToLower();
                break;
            case ENUMS.SHELLMOVES.DRILL:
                shellAbilityPrompt.text = F.Icon("FastSlide");
                shellAbilityName.text = "Drill".ToLower();
                break;
            case ENUMS.SHELLMOVES.BLOODLETTERPUNCH:
                shellAbilityPrompt.text = F.Icon("Dive");
                shellAbilityName.text = "Stab".ToLower();
                break;
            case ENUMS.SHELLMOVES.PHASE:
                shellAbilityPrompt.text = F.Icon("Dash");
                shellAbilityName.text = "Phase".ToLower();
                break;
            case ENUMS.SHELLMOVES.SPIN:
                shellAbilityPrompt.text = F.Icon("ShellHold");
                shellAbilityName.text = "Sea Ball".ToLower();
                break;
            case ENUMS.SHELLMOVES.DASH:
                shellAbilityPrompt.text = F.Icon("Dash");
                shellAbilityName.text = "Dash".ToLower();
                break;
            case ENUMS.SHELLMOVES.GRAPPLE:
                shellAbilityPrompt.text = F.Icon("ShellHold");
                shellAbilityName.text = "Cast".ToLower();
                break;
            case ENUMS.SHELLMOVES.TAUNT:
                shellAbilityPrompt.text = F.Icon("ShellEvent");
                shellAbilityName.text = "Taunt".ToLower();
                break;
            case ENUMS.SHELLMOVES.NONE:
            default:
                shellAbilityPrompt.text = F.Icon("ShellEvent");
                shellAbilityName.text = "None".ToLower();
                break;
        }

        UpdateShellAbilityUsable(Player.instance.shell);
    }
    
    public void UpdateShellAbilityUsable(Shell shell)
    {
        bool usable = false;
        // Some moves are gated by a stat. Taunt is locked while BARBEDHOOK_EQUIP is at most 0, and
        // the other gated moves are locked only at exactly 0. Ungated moves are always usable.
        switch (shell.shellMove)
        {
            case ENUMS.SHELLMOVES.TAUNT:
                if (Stat(StatDatabase.BARBEDHOOK_EQUIP) <= 0)
                {
                    shellAbilityAnim.SetBool(activeParam, true);

                    usable = false;
                }
                else
                {
                    shellAbilityAnim.SetBool(activeParam, false);
                    usable = true;
                }
                break;
            case ENUMS.SHELLMOVES.DRILL:
                if (Stat(StatDatabase.DRILLSHELLABILITY) == 0)
                {
                    shellAbilityAnim.SetBool(activeParam, true);
                    usable = false;
                }
                else
                {
                    shellAbilityAnim.SetBool(activeParam, false);
                    usable = true;
                }
                break;
            case ENUMS.SHELLMOVES.LIFT:
                if (Stat(StatDatabase.MAGNETSHELLABILITY) == 0)
                {
                    shellAbilityAnim.SetBool(activeParam, true);
                    usable = false;
                }
                else
                {
                    shellAbilityAnim.SetBool(activeParam, false);
                    usable = true;
                }
                break;
            case ENUMS.SHELLMOVES.DEBUGGER:
                if (Stat(StatDatabase.DEBUGGERSHELLABILITY) == 0)
                {
                    shellAbilityAnim.SetBool(activeParam, true);
                    usable = false;
                }
                else
                {
                    shellAbilityAnim.SetBool(activeParam, false);
                    usable = true;
                }
                break;
            case ENUMS.SHELLMOVES.PHASE:
                if (Stat(StatDatabase.PHASESHELLABILITY) == 0)
                {
                    shellAbilityAnim.SetBool(activeParam, true);
                    usable = false;
                }
                else
                {
                    shellAbilityAnim.SetBool(activeParam, false);
                    usable = true;
                }
                break;
            default:
                shellAbilityAnim.SetBool(activeParam, false);
                usable = true;
                break;
        }

        //debug
        if (Stat(StatDatabase.DEBUG_UNLOCKSHELLS) > 0)
        {
            shellAbilityAnim.SetBool(activeParam, false);
            usable = true;
        }
        
        // The ability icon is shown only when the ability can be used.
        shellAbilityIconHolder.SetActive(usable);
    }

    public void Autosave()
    {
        autosaveWheel.Play("Autosave", 0, 0);
    }

    public void UpdateAllAfflictions()
    {
        foreach (KeyValuePair<StatDatabase, HitEvent.AFFLICTIONTYPE> pair in 
                     afflictionbarref)
        {
            // Pairs mapped to NONE are skipped here. SetCurrency calls SetAffliction for every
            // pair, and NONE matches no case there.
            if (pair.Value != HitEvent.AFFLICTIONTYPE.NONE)
                SetAffliction(pair.Value);
        }
    }

    public void SetAffliction(HitEvent.AFFLICTIONTYPE affliction)
    {
        switch (affliction)
        {
            // Fear and scour redraw the health bar rather than their own bars. The others pass
            // accumulated divided by maximum to their own bar.
            case HitEvent.AFFLICTIONTYPE.FEAR:
                healthBar.InitBar(Stat(StatDatabase.HP), Stat(StatDatabase.HPMAX));
                break;
            case HitEvent.AFFLICTIONTYPE.GUNK:
                SetAfflictionBar(gunkAfflictionBar,
                    Stat(StatDatabase.GUNKACCUM) / Stat(StatDatabase.GUNKACCUMMAX));
                break;
            case HitEvent.AFFLICTIONTYPE.POISON:
                SetAfflictionBar(poisonAfflictionBar,
                    Stat(StatDatabase.POISONACCUM) / Stat(StatDatabase.POISONACCUMMAX));
                break;
            case HitEvent.AFFLICTIONTYPE.HYPNOSIS:
                SetAfflictionBar(hypnosisAfflictionBar,
                    Stat(StatDatabase.HYPNOSISACCUM) / Stat(StatDatabase.HYPNOSISACCUMMAX));
                break;
            case HitEvent.AFFLICTIONTYPE.SCOUR:
                healthBar.UpdateBarImage(Stat(StatDatabase.SCOURACCUM) /
                                         Stat(StatDatabase.SCOURACCUMMAX));
                break;
            case HitEvent.AFFLICTIONTYPE.BLEACH:
                SetAfflictionBar(bleachAfflictionBar,
                    Stat(StatDatabase.BLEACHACCUM) / Stat(StatDatabase.BLEACHACCUMMAX));
                break;
        }
    }

    public void SetAfflictionBar(UIBar bar, float amount)
    {
        // An affliction at zero or below hides its bar.
        if (amount <= 0)
        {
            bar.gameObject.SetActive(false);
        }
        else
        {
            bar.gameObject.SetActive(true);
            bar.UpdateBarImage(amount);
        }
    }

    public EnemyHealthBar SpawnEnemyHealthBar(Entity entity)
    {
        GameObject obj = Instantiate(enemyHealthBarPrefab, enemyHealthBarTF);
        EnemyHealthBar bar = obj.GetComponent<EnemyHealthBar>();
        enemyHealthBars.Add(bar);
        bar.entity = entity;
        bar.Initialize(entity);

        // The bar starts at zero scale. entity.ehb links the entity back to its bar.
        bar.gameObject.transform.localScale = Vector3.zero;
        entity.ehb = bar;
        return bar;
    }

    public BossHealthBar SpawnBossHealthBar(Entity entity)
    {
        // Unlike enemy bars, the boss bar does not get Initialize and is not added to
        // enemyHealthBars; RefreshUIBars updates it separately.
        GameObject obj = Instantiate(bossHealthBarPrefab, bossHealthBarTF);
        BossHealthBar bar = obj.GetComponent<BossHealthBar>();
        bar.entity = entity;
        activeBossHealthBar = bar;
        
        entity.ehb = bar;
        return bar;
    }

    public void UpdateUmamiText(int increment = -1)
    {
        // At or above the cap, the counter and the charge holder pop to 1.35 and shrink back to 1
        // over 0.5. The text reads current/max.
        if (Stat(StatDatabase.UMAMICRYSTALS) >= Stat(StatDatabase.UMAMICRYSTALSMAX))
        {
            umamiCounterRect.localScale = new Vector3(1.35f, 1.35f, 1.35f);
            umamiCounterRect.DOScale(1, 0.5f);

            umamiChargeHolder.transform.localScale = new Vector3(1.35f, 1.35f, 1.35f);
            umamiChargeHolder.transform.DOScale(new Vector3(1f, 1f, 1f), .5f);
        }

        umamiCrystalText.text = "" + Stat(StatDatabase.UMAMICRYSTALS) + '/' + Stat(StatDatabase.UMAMICRYSTALSMAX);
    }

    //updates, moves, and initiates the post pickup text ui for clips and umami.
    public void UpdateCurrencyText(int amt = -1)
    {
        // Hands UpdateClipsText to the clips counter animation, then refreshes the umami text.
        AnimateCurrencyCounterRect(UpdateClipsText);
        UpdateUmamiText(amt);
    }

    public void SetBarbedHooks(UnlockableData data)
    {
    }

    public void UpdateDrinkText()
    {
        // One decimal place, so 37.46 shows as "37.5".
        drinkText.text = PlayerShell.local.drink.ToString("F1");
    }

    public void FlashDrinkRed()
    {
       StartCoroutine(drinkImage.ColorFlashRoutine(Color.red, Color.white, 0.5f));
       StartCoroutine(drinkText.ColorFlashRoutine(Color.red, Color.white, 0.5f));
    }

    public IEnumerator FlashDrinkRoutine()
    {
        // Every 0.5 while the drink level is at most 50, both the text and the image flash red,
        // and at 20 or below the image gets an extra flash. Once the level rises above 50, both
        // flash back to white and the routine ends.
        while (true)
        {
            if (PlayerShell.local.drink <= 20f)
            {
                StartCoroutine(drinkImage.ColorFlashRoutine(Color.white, Color.red, 0.5f));
            }

            if (PlayerShell.local.drink <= 50f)
            {
                StartCoroutine(drinkText.ColorFlashRoutine(Color.white, Color.red, 0.5f));
                StartCoroutine(drinkImage.ColorFlashRoutine(Color.white, Color.red, 0.5f));
            }
            else
            {
                StartCoroutine(drinkImage.ColorFlashRoutine(Color.red, Color.white, 0.5f));
                StartCoroutine(drinkText.ColorFlashRoutine(Color.red, Color.white, 0.5f));
                yield break;
            }

            yield return new WaitForSeconds(0.5f);
        }
    }

    public void UpdateFishinglineText()
    {
        // Uses are halved against 5, so 6 uses show "3 / 5".
        fishinglineText.text = Stat(StatDatabase.ITEM_FISHINGLINE_USES) / 2f + " / 5";
    }

    public void SetCurrency()
    {
        healthBar.RefillBar(Player.instance); 
        shellBar.RefillBar(Player.instance);
        
        // Without ARMORREGEN the armor regen bar is hidden instead of refilled.
        if (Stat(StatDatabase.ARMORREGEN) > 0)
        {
            armorRegenBar.RefillBar(Player.instance);
        }
        else
        {
            armorRegenBar.gameObject.SetActive(false);
        }

        foreach (KeyValuePair<StatDatabase, HitEvent.AFFLICTIONTYPE> pair in 
                     afflictionbarref)
        {
            SetAffliction(pair.Value);
        }
    }

    public void UpdateCurrency()
    {
        UpdateUmamiText();
    }

    public void SpawnTutorialSidePrompt(TutorialCollection.Tutorials tutorialType)
    {
        SpawnTutorialSidePrompt(TutorialCollection.GetTutorial(tutorialType));
    }
    
    public void SpawnTutorialSidePrompt(TutorialData tutorial)
    {
        // A completed tutorial is skipped, except for the DEFAULT type, which always spawns.
        if(tutorial.tutorialType != TutorialCollection.Tutorials.DEFAULT && tutorial.completed)
            return;
        
        var sidePrompt = Instantiate<TutorialSidePrompt>(tutorialSidePromptPrefab, tutorialPromptContainer);
        sidePrompt.Init(tutorial, this);
        sidePrompts.Add(sidePrompt);
    }

    public void DestroyAllTutorialSidePrompts()
    {
        foreach (TutorialSidePrompt sidePrompt in sidePrompts)
        {
            // Prompts that were already destroyed are skipped. The list is cleared afterwards so
            // it holds no dead entries.
            if (sidePrompt) Destroy(sidePrompt.gameObject);
        }
        sidePrompts.Clear();
    }
    
    //updates the normal and boss enemy health bars
    public void RefreshUIBars(float health)
    {
        // Every bar gets the same value, rounded half to even, so 12.5 becomes 12.
        foreach (EnemyHealthBar bar in enemyHealthBars)
        {
            bar.SetAmount(Mathf.RoundToInt(health));
        }
        if (activeBossHealthBar) activeBossHealthBar.SetAmount(Mathf.RoundToInt(health));
    }

    public static void SetLoadingPrompt(bool status)
    {
        // GameObject.Find searches only active objects by name. When none is found, nothing
        // changes.
        GameObject prompt = GameObject.Find("Loading Area Handler");
        prompt?.SetActive(status);
    }
}
