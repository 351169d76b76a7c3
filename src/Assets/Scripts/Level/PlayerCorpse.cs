/*
 * Leaves a corpse of the player in the current level and lets the player take it back. The
 * parameterless Init writes the player's position, shell, health and clips to the save file, then
 * builds the corpse object, which becomes the shared currentCorpse. The corpse registers itself as
 * a spear target but counts as spearable only while its level is the active one. Interacting asks
 * the player whether the corpse may be taken; if so, the saved data is removed and Vanish flies
 * the corpse into the player, hands over a clip and a stowaway, and destroys it.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using NaughtyAttributes;
using DG.Tweening;

public class PlayerCorpse : InteractableEntity {

    /// <summary>
    /// Save-file record of a corpse; Init(CorpseData) rebuilds the corpse from it.
    /// </summary>
    [System.Serializable]
    public struct CorpseData {
        public Vector3 location;
        public string shellName;
        public int shellHealth;
        public int breadclips;
        public Level currentLevel;

        public CorpseData(Vector3 loc, string shell, int hp, int bread, Level cL) {
            location = loc;
            shellName = shell;
            shellHealth = hp;
            breadclips = bread;
            currentLevel = cL;
        }
    }
    public struct RandomStowaway {
        public string stowawayName;
        public int slot;

        public RandomStowaway(int s, string incStow) {
            slot = s;
            stowawayName = incStow;
        }
    }

    public static PlayerCorpse currentCorpse = null;
    // Raised when the player dies (GameManager.PlayerDied)
    public static System.Action OnPlayerDeath;
    public Level levelParent;
    [ReadOnly]
    public Shell currentShell;
    [ReadOnly]
    public int breadClips;
    public string[] stowaways;
    public string[] layersForSurface;                                // which layers can a corpse 'fall on'? we can add an override to this if this is ever expanded

    public override SpearTech.SPEARHITTYPE spearableType => SpearTech.SPEARHITTYPE.CORPSE;
    /// <summary>
    /// True only while the active level is the one the corpse was spawned into.
    /// </summary>
    public override bool currentlySpearable { get { return Level.instance == this.levelParent; } }

    public void AddToSpearTargetableList() {
        Player.instance.spearThrowingTargets.Add(this);
    }
    public void RemoveFromSpearTargetableList() {
        Player.instance.spearThrowingTargets.Remove(this);
    }
    public static void Init() {
        var data = new CorpseData(Player.instance.transform.position,
            Player.instance.shell.prefabName,
            (int)Player.instance.currentHealth,
            Player.instance.clips, LevelManager.instance.level);
        CrabFile.current.locationData.AssignCorpseData(data);
        Init(data);
    }
    /// <summary>
    /// Returns a new array holding the current corpse's stowaways followed by one "Null" entry, or
    /// just {"Null"} when there is no corpse. A corpse holding {a, b} gives {a, b, "Null"}, so each
    /// call adds one more "Null" to whatever the current corpse holds.
    /// </summary>
    public static string[] AssignRandomStowaway() {
        if (currentCorpse != null) {
            if (currentCorpse.stowaways == null) {
                currentCorpse.stowaways = new string[0];
                Debug.Log("DefaultsToo");
            }

            Debug.Log($"Base StowawayLength : {currentCorpse.stowaways.Length}");

            var backer = new string[PlayerCorpse.currentCorpse.stowaways.Length + 1];
            for (int i = 0; i < backer.Length - 1; i++) {
                backer[i] = PlayerCorpse.currentCorpse.stowaways[i];
            }
            backer[backer.Length - 1] = "Null";

            Debug.Log($"WithNull : {backer.Length}");

            return backer;
        }
        else {
            return new string[1] { "Null" };
        }
    }

    public static RandomStowaway PickAStowaway(string[] pass) {
        if (pass == null) return new RandomStowaway(0, "Null");
        // Random.Range with ints excludes the upper bound, so a list of 3 gives slot 0, 1 or 2.
        int slot = UnityEngine.Random.Range(0, pass.Length);
        return new RandomStowaway(slot, pass[slot]);
    }

    /// <summary>
    /// Builds the corpse at three-quarter scale with a heavy, falling Rigidbody2D. Start later
    /// grows it to full scale and removes gravity and drag, so these settings only hold until Start
    /// runs.
    /// </summary>
    public static void Init(Vector3 location, string shellName, int shellHealth, int breadClips) {
        GameObject obj = new GameObject("player corpse");
        obj.transform.position = location;
        obj.transform.rotation = Quaternion.identity;

        SpriteRenderer rend = obj.AddComponent<SpriteRenderer>();
        rend.sortingLayerName = "BelowGround";
        rend.sortingOrder = -1000;

        rend.sprite = Resources.Load<Sprite>($"Sprites/Shells/{shellName}");
        rend.material = Resources.Load<Material>($"Materials/_2D/SpriteDefault");
        obj.transform.localScale = Vector3.one * .75f;


        BoxCollider2D coll = obj.AddComponent<BoxCollider2D>();
        coll.isTrigger = false;

        Rigidbody2D body2 = obj.AddComponent<Rigidbody2D>();

        



        // currentCorpse is set before stowaways are assigned, so AssignRandomStowaway reads this
        // new corpse's own list, which is still unset.
        PlayerCorpse corpse = obj.AddComponent<PlayerCorpse>();
        corpse.transform.parent = LevelManager.instance.level.transform;
        corpse.levelParent = LevelManager.instance.level;

        currentCorpse = corpse;

        corpse.stowaways = AssignRandomStowaway();

        Debug.Log($"Passing : {corpse.stowaways.Length}");

        corpse.currentShell = Shell.GetShellByName(shellName);
        corpse.breadClips = breadClips;

        body2.gravityScale = 10f;
        body2.drag = 10f;

        Debug.Log($"Therefore hat been successfud " + rend.material);
    }
    /// <summary>
    /// Init above has already assigned stowaways, so this second call appends another "Null", and a
    /// fresh corpse ends up with {"Null", "Null"}.
    /// </summary>
    public static void Init(CorpseData data) {
        Init(data.location, data.shellName, data.shellHealth, data.breadclips);
        currentCorpse.stowaways = AssignRandomStowaway();
    }
    /// <summary>
    /// Registers with the player's spear target list on every enable; currentlySpearable then
    /// filters the corpse by level.
    /// </summary>
    public override void OnEnable() {
        base.OnEnable();
        AddToSpearTargetableList();
    }
    /// <summary>
    /// Start turns the collider into a trigger, stops physics movement and gives the corpse its own
    /// animator. That animator shares the player's controller, is set to Idle and runs on unscaled
    /// time, so it keeps animating even at a time scale of 0.
    /// </summary>
    public override void Start() {
        base.Start();
        this.layersForSurface = new string[3] { "ArmorPickup", "BelowGround", "SpearTech" };
        transform.DOScale(1f, .5f).SetEase(Ease.OutElastic);

        GetComponent<Rigidbody2D>().drag = 0f;
        GetComponent<Rigidbody2D>().gravityScale = 0f;
        GetComponent<BoxCollider2D>().isTrigger = true;

        gameObject.layer = 10;

        var animator = gameObject.AddComponent<Animator>();
        animator.runtimeAnimatorController = Player.instance.animator.runtimeAnimatorController;
        animator.updateMode = AnimatorUpdateMode.UnscaledTime;
        animator.layersAffectMassCenter = false;
        animator.applyRootMotion = false;

        animator.SetFloat("MovementSpeed", 1f);
        animator.SetFloat("MotionSpeed", 1f);
        animator.SetTrigger("Idle");
        var asc = gameObject.AddComponent<AxisShearController>();
        asc.autoFindRelevantValues = false;
        asc.hideAxisShear = 0.1f;
        asc.bobAxisShear = 0.15f;
        this.name = $"{currentShell.name} corpse";
    }
    [Button]
    public void SnapToSurface() {
        // Collects every collider along the ray and moves the corpse to the first hit whose layer
        // name is in layersForSurface, stopping there.
        RaycastHit2D[] casts = Physics2D.RaycastAll(transform.position, transform.position.DirectionTo(-transform.position * 100f));
        for (int i = 0; i < casts.Length; i++) {
            Debug.Log($"Hitting {casts[i].transform.gameObject.name}");
            if (layersForSurface.Contains<string>(LayerMask.LayerToName(casts[i].transform.gameObject.layer))) {
                transform.position = casts[i].point;
                break;
            }
        }
    }
    public override void Interact() {
        base.Interact();
        // Item1 says whether the corpse may be taken; when it may not, Item2 is shown as a HUD
        // notification.
        var takeResult = Player.instance.CanTakeCorpse();
        if (!takeResult.Item1) {
            GUIManager.instance.HUD.itemNotification.Play(takeResult.Item2);
        }
        else {
            Player.instance.TakeCorpse();
            CrabFile.current.locationData.RemoveCorpseData();
            Vanish();
        }
    }
    public void Vanish() {
        AudioManager.PlayOneShot(FMODEvents.instance.destructiblePickup, gameObject);
        var t = Player.instance.transform.position;
        transform.DOMove(new Vector3(t.x, t.y, 0f), .15f).SetEase(Ease.InCubic).OnComplete(() => {
            // Any positive breadClips gives exactly one clip, so a corpse holding 3 still adds
            // only 1.
            if (breadClips > 0) Player.instance.clips++;
            // An empty list adds nothing; otherwise one random entry, which may be a "Null" one,
            // is looked up by name and added to the held inventory.
            if (this.stowaways.Length == 0 || this.stowaways == null) ;
            else Player.instance.inventoryController.held.Add(Collectable.GetCollectableByName(this.stowaways[UnityEngine.Random.Range(0, this.stowaways.Length)]));
            Destroy(this.gameObject);
        });
    }
}
