/*
 * Crab enemy that carries a shell, hides in the ground, blocks and parries, and as a crystal crab
 * summons crystal spikes. AI states are chosen by name through the States enum. The blocking and
 * hiding properties drive animator flags and swap the two shield hurtboxes. UpdateBlocking eases
 * blockFloat toward blocking, ProcessHitEvent turns hits into parries, and Parry opens
 * cantParryWindowTimer, which UpdateEntity counts down. SlamTrigger, CrystalLineTrigger and
 * PreThrowTrigger lead into the crystal methods. Several of these run as coroutines that
 * GetParried cancels with StopAllCoroutines.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class HermitMimic : Crab
{
    /// <summary>
    /// These are animator parameter names written by the blocking setter.
    /// </summary>
    public const string blockString = "Blocking";
    public const string blockFloatString = "BlockBlend";
    public const string nakedString = "Naked";

    /// <summary>
    /// This is the backing field for blocking; writing it directly skips the animator and shield
    /// updates in the setter.
    /// </summary>
    public bool _blocking;

    [NaughtyAttributes.BoxGroup("Mimic")] public float parryTime;
    [NaughtyAttributes.BoxGroup("Mimic")] public Shell startingShell;
    [NaughtyAttributes.BoxGroup("Mimic")] public Transform shellSpot;
    [NaughtyAttributes.BoxGroup("Mimic")] public Hurtbox blockingShieldBox;
    [NaughtyAttributes.BoxGroup("Mimic")] public Hurtbox notBlockingShieldBox;
    [NaughtyAttributes.BoxGroup("Mimic")] public float knockback;
    [NaughtyAttributes.BoxGroup("Mimic")] public float noShellSpeedMultiplier = 1.5f;
    [NaughtyAttributes.BoxGroup("Mimic")] public bool invincibleShell;
    [NaughtyAttributes.BoxGroup("Mimic")] public GameObject rollHitbox;

    [HideInInspector] public Shell currentShell;
    public bool startHidden;
    public bool hasMimic { get { return currentShell != null; } }
    public float randomActionCooldown;
    public Coroutine mineAfterDelayCoroutine;
    public HoleInTheGround holeInTheGround = new HoleInTheGround();
    public bool attackInactive;

    // The mimic's AI states: each is a child AIState of that name
    public enum States { Chase, WaitForTarget, WaitForJumpscare, Roll, ExtendedIdle, AggroRelease, Hide, Exit, HidePopAnimation, StandUpAnimation, Parried }

    public void SetActiveState(States s)
    {
        // The state is looked up by the enum's name, so States.Roll selects the child state named
        // "Roll".
        SetState(s.ToString());
    }

    public bool inFSM(States s)
    {
        // A null current state counts as being in no state.
        return _currentAIState != null && _currentAIState.name == s.ToString();
    }

    public bool blocking
    {
        get => _blocking;
        set
        {
            bool prev = _blocking;
            _blocking = value;
            animator.SetBool(blockString, _blocking);
            // The blend snaps to 0 or 1 here, unlike blockFloat, which UpdateBlocking eases.
            animator.SetFloat(blockFloatString, _blocking ? 1 : 0);
            // The shield boxes swap back only on a true-to-false change; UpdateBlocking switches
            // them to the blocking box.
            if (_blocking == false && prev == true)
            {
                notBlockingShieldBox.gameObject.SetActive(true);
                blockingShieldBox.gameObject.SetActive(false);
            }
        }
    }

    public bool rolling { get { return animator.GetBool("Roll"); } }

    public bool hiding
    {
        get
        {
            return animator.GetBool("IsHiding");
        }
        set
        {
            animator.SetBool("IsHiding", value);
            // Every change to hiding resets randomActionCooldown to zero.
            randomActionCooldown = 0f;

            if (value == true)
            {
                StopCoroutine(mineAfterDelayCoroutine);
            }
            else
            {
                // Leaving hiding calls Pop on currentShell, so a shell must be held. It then
                // restores the non-blocking shield and sends the AI to Chase.
                currentShell.Pop(this);
                notBlockingShieldBox.gameObject.SetActive(true);
                SetActiveState(States.Chase);
            }
        }
    }

    public override float moveForce
    {
        get
        {
            // For example, Speed 0.5 with defaultMoveSpeed 8 gives 6 without a shell (times 1.5)
            // and 4 with one.
            return animator.GetFloat("Speed") * stats.movement.defaultMoveSpeed * (currentShell == null ? noShellSpeedMultiplier : 1f);
        }
    }

    /// <summary>
    /// The mimic can be speared only while blocking and not hiding.
    /// </summary>
    public override bool currentlySpearable => base.currentlySpearable && !hiding && blocking;
    public bool agr;

    public float parryKnockback;

    public float triggerDamage;
    public float randomParryChance;
    public bool initialized;
    public float cantParryWindow;
    public float cantParryWindowTimer;
    public float lastParriedPlayer;

    /// <summary>
    /// Ranges from 0 to 1 and is eased by UpdateBlocking; blocking turns on once it reaches 0.95.
    /// </summary>
    public float blockFloat;

    public float parryDamage;

    [NaughtyAttributes.BoxGroup("Crystal Crab")] public CrystalSummon crystalSummon;
    [NaughtyAttributes.BoxGroup("Crystal Crab")] public Transform summonSpot;
    [NaughtyAttributes.BoxGroup("Crystal Crab")] public int crystalSlam_Count;
    [NaughtyAttributes.BoxGroup("Crystal Crab")] public float crystalSlam_Radius;
    [NaughtyAttributes.BoxGroup("Crystal Crab")] public Vector2 crystalLifetime;
    [NaughtyAttributes.BoxGroup("Crystal Crab")] public float crystalLine_Distance;
    [NaughtyAttributes.BoxGroup("Crystal Crab")] public GameObject crystalBreakParticle;
    public RaycastHit raycastHit;
    [NaughtyAttributes.BoxGroup("Crystal Crab")] public int crystalTrailAmount;
    [NaughtyAttributes.BoxGroup("Crystal Crab")] public float crystalTrailRate;
    [NaughtyAttributes.BoxGroup("Crystal Crab")] public float crystalTrailSideAmount;
    [NaughtyAttributes.BoxGroup("Crystal Crab")] public float crystalTrailForwardAmount;

    public override void OnEnable()
    {
        base.OnEnable();
        if (startingShell != null)
        {
            // The starting shell is moved to shellSpot and detached from its parent before Equip
            // is called.
            startingShell.transform.position = shellSpot.position;
            startingShell.transform.parent = null;
            startingShell.Equip(this);
        }

        // startHidden chooses whether the mimic begins in Hide or in Exit.
        if (startHidden)
        {
            SetActiveState(States.Hide);
        }
        else
        {
            SetActiveState(States.Exit);
        }
    }

    public override void OnDisable()
    {
        base.OnDisable();
        if (currentShell != null)
        {
            // The held shell goes away with the disabled mimic.
            Destroy(currentShell.gameObject);
        }
    }

    /// <summary>
    /// This is an empty hook for subclasses; StopHiding calls it when aggro is requested.
    /// </summary>
    public virtual void TriggerMimic()
    {
    }

    public override void Aggro()
    {
        base.Aggro();
        // Aggro while waiting for a target moves the mimic to WaitForJumpscare; other states are
        // left unchanged.
        if (inFSM(States.WaitForTarget))
        {
            SetActiveState(States.WaitForJumpscare);
        }
    }

    public override void SetPhysicalCollidersActive(bool active)
    {
        // A disabled component toggles no colliders, including the base ones.
        if (!enabled)
            return;
        base.SetPhysicalCollidersActive(active);
        if (currentShell)
        {
            // Passing true includes inactive children, so colliders on disabled parts of the shell
            // also follow.
            Collider[] cols = currentShell.GetComponentsInChildren<Collider>(true);
            foreach (Collider c in cols)
            {
                c.enabled = active;
            }
        }
    }

    public void StopHiding(bool aggro = true)
    {
        print("UNHIDING!");
        hiding = false;
        // Unhiding releases the hole the mimic was occupying.
        holeInTheGround.MarkedForUnOccuppation();
        if (aggro)
        {
            TriggerMimic();
        }
    }

    /// <summary>
    /// The weight is fixed at LARGE.
    /// </summary>
    public override Character.CHARACTERWEIGHT weight => Character.CHARACTERWEIGHT.LARGE;

    public void InitShell()
    {
        statusEffects.shell.SetValue(1);
    }

    public override void TriggerAggro()
    {
        base.TriggerAggro();
        // Aggro while hiding brings the mimic out and calls TriggerMimic.
        if (hiding == true)
        {
            StopHiding();
        }
    }

    public override void UpdateView()
    {
        base.UpdateView();
    }

    public override void UpdateEntity()
    {
        base.UpdateEntity();
        if (cantParryWindowTimer > 0)
        {
            // The timer counts down by frame time and may end slightly below zero;
            // cantParryWindowActive treats anything at or under zero as closed.
            cantParryWindowTimer -= Time.deltaTime;
        }
    }

    public void CancelBlock()
    {
        if (blocking == true)
        {
            blocking = false;
        }
    }

    public override void BreakAI()
    {
        base.BreakAI();
        CancelBlock();
        if (hiding)
        {
            StopHiding();
        }
    }

    public void EnterShell()
    {
        if (currentShell != null)
        {
            // With a shell, the mimic is pushed back by an impulse of 20, rolls in and enters
            // Roll; without one it falls back to ExtendedIdle.
            rb.AddForce(-transform.forward * 20, ForceMode.Impulse);
            SetActiveState(States.Roll);
            animator.SetBool("IsRollingIn", true);
        }
        else
            SetActiveState(States.ExtendedIdle);
    }

    public void ExitShell()
    {
        // This only acts without a shell. From AggroRelease it plays HidePopAnimation, otherwise
        // StandUpAnimation. It opens a doubled window: a cantParryWindow of 0.5 makes
        // ProcessHitEvent refuse non-parried hits for 1 second.
        if (currentShell == null)
        {
            if (inFSM(States.AggroRelease))
            {
                SetActiveState(States.HidePopAnimation);
            }
            else
            {
                SetActiveState(States.StandUpAnimation);
            }
            cantParryWindowTimer = cantParryWindow * 2;
        }
    }

    public void PlayMonkaSound()
    {
        AudioManager.PlayOneShot("sfx_hermit_mimic_monka", gameObject);
    }

    public virtual void UpdateBlocking()
    {
        bool shouldBlock = false;
        //Will block if somone is trying to hit the shell...
        foreach (Collider c in Physics.OverlapSphere(transform.position, aggroRadius))
        {
            Entity e = c.GetComponentInParentOnly<Entity>();

            if (e)
            {
                // isLockedTarget belongs to this mimic, so any player inside aggroRadius counts
                // once the mimic is locked on.
                if (e.isPlayer && isLockedTarget)
                {
                    shouldBlock = true;
                }
            }
        }

        // At 4 per second, blockFloat goes from 0 to 0.95 in about 0.24 s, so blocking starts a
        // quarter second after a player qualifies.
        blockFloat = Mathf.MoveTowards(blockFloat, shouldBlock == true ? 1 : 0, Time.deltaTime * 4);
        if (shouldBlock == true)
        {
            // The blocking shield box turns on as soon as blocking is wanted, before the blocking
            // flag itself becomes true.
            blockingShieldBox.gameObject.SetActive(true);
            notBlockingShieldBox.gameObject.SetActive(false);
        }
        blocking = blockFloat >= 0.95f;
    }

    /// <summary>
    /// A parry happens only while blocking and while attackInactive is false.
    /// </summary>
    public bool parryActive => (blocking == true && attackInactive == false);
    /// <summary>
    /// This radius of 6 is also the sphere UpdateBlocking scans for players.
    /// </summary>
    public override float aggroRadius => 6f;
    public bool cantParryWindowActive => cantParryWindowTimer > 0;
    public override bool ProcessHitEvent(HitEvent e)
    {
        // Hitboxes whose name contains "Boomerang1" skip the blocking parry; any other blocked hit
        // is parried and refused.
        if (parryActive == true && e.hitbox.name.Contains("Boomerang1") == false)
        {
            Parry(e);
            return false;
        }

        if (!inFSM(States.Hide))
        {
            // Outside Hide, an open window refuses the hit outright.
            if (cantParryWindowTimer > 0)
            {
                return false;
            }
            // A random parry still returns true, so the hit is also processed. A randomParryChance
            // of 0.25 parries about one hit in four, and only when parryTime is positive.
            if (randomParryChance > 0f && parryTime > 0f && Random.value < randomParryChance)
            {
                Parry(e);
                return true;
            }

            lastParriedPlayer = 0f;
        }
        return true;
    }
    public void Parry(HitEvent e)
    {
        // The parry reacts only to Character attackers that aren't HEAVY, and only when the
        // target's name lacks "PFB".
        if (e.source is Character attacker && attacker.weight != Character.CHARACTERWEIGHT.HEAVY && e.target.name.Contains("PFB") == false)
        {
            e.source.GetParried(e);
            // With a cantParryWindow of 1, the window becomes 0.66 s, which also serves as the hit
            // pause and invincibility time. The hit's affliction is then applied to this mimic's
            // own status effects.
            cantParryWindowTimer = cantParryWindow * 0.66f;
            e.pauseTime = cantParryWindowTimer;
            MakeInvincible(cantParryWindowTimer);
            statusEffects.AddEffect(e.afflictionType, e.afflictionDamage);
        }
    }
    public override void PlayBlockEffect(HitEvent e)
    {
        // Hits at or below parryDamage show a parry spark at the hitbox; heavier hits show an
        // armor hit at the mimic.
        if (e.damage <= parryDamage)
        {
            PlayOrientedParticle("scr_parry", e.hitbox.transform.position);
        }
        else
        {
            PlayOrientedParticle("scr_Armor_hit", transform.position, transform.rotation);
        }
    }

    // Spawns the particle prefab of that name from Resources, facing rotation, and clears it away after
    public void PlayOrientedParticle(string particle, Vector3 position, Quaternion? rotation = null)
    {
        GameObject prefab = Resources.Load<GameObject>(particle);
        // A missing resource spawns nothing.
        if (prefab != null)
            StartCoroutine(KillAfter(Instantiate(prefab, position, rotation ?? Quaternion.identity), 3));
    }

    // Hits every other entity the ray from origin along dir meets, knocked along knockDir
    public void EntityOnRaycastHit(Vector3 origin, Vector3 dir, Vector3 knockDir, HitEvent override_hitEvent)
    {
        // The ray is only 2 units long, covers all layers and includes triggers. Each hit copies
        // override_hitEvent, with knockDir scaled by the knockback field.
        foreach (RaycastHit hit in Physics.RaycastAll(origin, dir, 2f, ~0, QueryTriggerInteraction.Collide))
            if (TryGetEntityFromCollider(hit.collider, out List<Entity> hitEntities))
                foreach (Entity target in hitEntities)
                    if (target != this)
                        target.RegisterHitEvent(new HitEvent(override_hitEvent) { source = this, target = target, contactPoint = hit.point, knockback = knockDir * knockback });
    }

    /// <summary>
    /// DropHat is overridden as empty, so this mimic drops no hat.
    /// </summary>
    public override void DropHat()
    {

    }

    public void TestShellFished(Entity e)
    {
        // The shell pops only if it isn't invincible, the player is submerged and a shell is held;
        // the passed entity isn't read.
        if (invincibleShell == false)
        {
            if(Player.instance.submegred == true)
            {
                if (currentShell != null)
                {
                    currentShell.Pop(this);
                }
            }
        }
    }

    /// <summary>
    /// SlamTrigger places one crystal in front, CrystalLineTrigger runs GroundSlam, and
    /// PreThrowTrigger places a crystal at the player.
    /// </summary>
    public void SlamTrigger()
    {
        SummonCrystalInFront();
    }

    public void CrystalLineTrigger()
    {
        GroundSlam();
    }

    public void PreThrowTrigger()
    {
        TrySummonCrystal(Player.instance.transform.position);
    }

    public void TrySummonCrystal(Vector3 point)
    {
        // The point is flattened to the mimic's height, so the crystal spawns level with the mimic
        // rather than at the player's feet.
        point = new Vector3(point.x, transform.position.y, point.z);
        CrystalSummon instantiatedSummon = GameObject.Instantiate(
            crystalSummon,
            point,
            Quaternion.identity);
        instantiatedSummon.Summon();
    }

    public void SummonCrystalInFront()
    {
        // The crystal is summoned 2 units ahead of summonSpot along its forward.
        SummonCrystal(summonSpot.position + summonSpot.forward*2);

    }

    public void GroundSlam()
    {
        // crystalSlam_Count crystals are scattered within crystalSlam_Radius. Then two lines
        // follow: with a crystalLine_Distance of 10, a zigzag line of 15 steps and a straight line
        // of 10 steps.
        for (int i = 0; i < crystalSlam_Count; i++)
        {
            Vector2 randCircle = Random.insideUnitCircle;
            Vector3 randomOffset = new Vector3(randCircle.x, 0, randCircle.y) * crystalSlam_Radius;
            SummonCrystal(transform.position + randomOffset);
        }

        StartCoroutine(SummonCrystalLines(crystalLine_Distance*1.5f, 0, true));
        StartCoroutine(SummonCrystalLines(crystalLine_Distance, 0, false));
        
    }

    public IEnumerator SummonCrystalTrail(Vector3 dir, int countOffset = 0)
    {
        // countOffset is incremented first, so the default of 0 gives rows of three crystals (i =
        // -1, 0, 1).
        countOffset++;
        Vector3 pos = transform.position;
        pos.y += 2;
        // The ray starts 2 units above the mimic and runs up to 50 units along dir to terrain;
        // with no hit, nothing spawns.
        if (Physics.Raycast(pos, dir, out raycastHit, 50, GameManager.GetTerrainDetectionLayermask(), QueryTriggerInteraction.Ignore))
        {
            Vector3 startPos = raycastHit.point;

            for (int f = 0; f < crystalTrailAmount; f++)
            {
                float dist = (f + 1) * crystalTrailRate;
                Instantiate(crystalBreakParticle, startPos + dir * dist + Vector3.up * 2, Quaternion.identity);
                for (int i = -countOffset; i < countOffset + 1; i++)
                {
                    Vector2 randCircle = Random.insideUnitCircle;
                    Vector3 randomOffset = new Vector3(randCircle.x, 0, randCircle.y) * crystalTrailRate;
                    // This sideways offset isn't normalized, so its length equals the horizontal
                    // length of dir.
                    Vector3 sidewaysOffset = Vector3.Cross(dir, Vector3.up);
                    Vector3 randomFinalPos = startPos
                        + (dir) * dist
                        + (randomOffset)
                        + sidewaysOffset * i * crystalTrailSideAmount;

                    SummonCrystal(randomFinalPos);
                    CustomPhysics.Point raycast = CustomPhysics.SurfacePoint(randomFinalPos, 10f, 10f, GameManager.GetTerrainDetectionLayermask());
                    // Where the terrain surface lies more than 1 unit above the mimic, another
                    // crystal is summoned at the same point.
                    if (raycast.position.y > transform.position.y + 1)
                        SummonCrystal(randomFinalPos);
                    // A second position sits crystalTrailForwardAmount times countOffset further
                    // along dir and gets a crystal only on such raised ground.
                    randomFinalPos = startPos
                        + (dir) * (dist + crystalTrailForwardAmount * countOffset)
                        + (randomOffset)
                        + sidewaysOffset * i * crystalTrailSideAmount;
                    raycast = CustomPhysics.SurfacePoint(randomFinalPos, 10f, 10f, GameManager.GetTerrainDetectionLayermask());
                    if (raycast.position.y > transform.position.y + 1)
                        SummonCrystal(randomFinalPos);
                    // The trail waits 0.1 s per crystal and 0.1 s per row, so it grows over time
                    // instead of appearing at once.
                    yield return new WaitForSeconds(0.1f);

                }
                yield return new WaitForSeconds(0.1f);

            }
        }
    }

    public IEnumerator SummonCrystalLines(float distance, float relativeAngle, bool horizontalLines)
    {
        // The angle is taken relative to the mimic's facing.
        relativeAngle += transform.eulerAngles.y;

        Vector3 dir = Quaternion.Euler(0, relativeAngle, 0) * Vector3.forward;
        Vector3 realDir = dir;
        Vector3 pos = transform.position;
        // The ground is found by casting down from a height of 50; with no hit, pos stays at 50.
        pos.y = 50;
        RaycastHit hit;
        if (Physics.Raycast(pos, -Vector3.up, out hit, Mathf.Infinity, GameManager.GetTerrainDetectionLayermask(), QueryTriggerInteraction.Ignore))
        {
            pos.y = hit.point.y;
        }

        // The moving line crystal is instantiated without Summon. It is placed after 0.04 s and
        // then damages for 3 along a 2-unit ray.
        CrystalSummon summonedCrystal = GameObject.Instantiate(crystalSummon);
        summonedCrystal.transform.parent = null;
        yield return new WaitForSeconds(0.04f);
        summonedCrystal.transform.position = pos;
        yield return new WaitForSeconds(0.04f);
        EntityOnRaycastHit(pos, dir, -Vector3.up, override_hitEvent: new HitEvent { damage = 3 });

        // The step count is the rounded distance, for example 15 steps spaced at least 0.2 s
        // apart.
        int count = Mathf.RoundToInt(distance);
        for (int i = 0; i < count; i++)
        {
            bool end = i == count - 1;
            if (Physics.Raycast(pos, -Vector3.up, out hit, Mathf.Infinity, GameManager.GetTerrainDetectionLayermask(), QueryTriggerInteraction.Ignore))
            {
                pos = hit.point;
                // Only the last step spawns an extra crystal at its ground point.
                if (end == true)
                {
                    CrystalSummon summonedCrystalOnEnd = GameObject.Instantiate(crystalSummon);
                    summonedCrystalOnEnd.transform.parent = null;
                    yield return new WaitForSeconds(0.04f);
                    summonedCrystalOnEnd.transform.position = pos;
                    yield return new WaitForSeconds(0.04f);
                    EntityOnRaycastHit(pos, dir, -Vector3.up, override_hitEvent: new HitEvent { damage = 3 });
                }
                //Raise above floor
                pos.y += 0.2f;
                // Each step advances 1.5 times dir and casts along dir to terrain. The same
                // crystal is moved to the hit and aligned to its normal.
                pos += dir * 1.5f;
                if (Physics.Raycast(pos, dir, out hit, Mathf.Infinity, GameManager.GetTerrainDetectionLayermask(), QueryTriggerInteraction.Ignore))
                {
                    summonedCrystal.transform.position = hit.point;
                    yield return new WaitForSeconds(0.02f);
                    float angle = Vector3.Angle(Vector3.up, hit.normal);
                    summonedCrystal.transform.up = hit.normal;
                    // The point backs off along -dir and away from the surface by angle times
                    // 0.025; a 40° slope moves it 1 unit along the normal.
                    pos = hit.point + (-dir - hit.normal * angle * 0.025f) * 1f;
                    EntityOnRaycastHit(summonedCrystal.transform.position, summonedCrystal.transform.up, dir, override_hitEvent: new HitEvent { damage = 3 });

                    const float camRot = 2.5f;
                    const float aggRot = 5f;
                    float rot = 0;
                    if (horizontalLines == true)
                    {

                        // Horizontal lines alternate rot between -1 and +1 on even and odd steps,
                        // turning dir 15° about the normal, and shake at about 5.59 (the length of
                        // (5, 2.5)). Straight lines shake at 2.5 and don't turn.
                        float x = (i % 2 == 0) ? aggRot : -aggRot;
                        float y = (i % 2 == 0) ? camRot : -camRot;
                        Vector2 picked = new Vector2(x, y);

                        CameraController.Shake(picked.magnitude, transform.position, 0f);
                        rot = (i % 2 == 0) ? -1 : 1;
                    }
                    else
                    {
                        CameraController.Shake(camRot, transform.position, 0f);
                    }
                    yield return new WaitForSeconds(0.1f);

                    dir = Quaternion.AngleAxis(rot * 15, hit.normal) * dir;

                    realDir = dir;

                    float deg = Vector3.SignedAngle(Vector3.up, hit.normal, -realDir);
                    Vector3 fixDir = Quaternion.AngleAxis(deg, realDir) * hit.normal;

                    // The result isn't normalized, so the 1.5 step and the ray length in the next
                    // loop scale with the length of dir.
                    dir = Vector3.Slerp(fixDir, -realDir, 0.1f) + dir * 1.25f;
                }
            }

            yield return new WaitForSeconds(0.2f);
        }
    }

    public void SummonCrystalCircle(float radius)
    {
        // About one crystal fits per 2 units of circumference: radius 10 gives 31 crystals about
        // 11.6° apart, placed 15 units out. A radius small enough to round to 0 spawns none.
        int count = Mathf.RoundToInt((Mathf.PI * 2 * radius) / 2);
        float degree = 360f / count;
        for (int i = 0; i < count; i++)
        {
            float angle = i * degree;
            Vector3 pos = Quaternion.AngleAxis(angle, transform.up) * transform.forward;
            pos *= 10f + radius / 2f;
            pos = transform.position + pos;
            SummonCrystal(pos);
        }
    }

    public void SummonCrystal(Vector3 position)
    {
        CrystalSummon summonedCrystal = GameObject.Instantiate(crystalSummon);
        summonedCrystal.transform.parent = null;
        summonedCrystal.transform.position = position;
        summonedCrystal.Summon();
    }

    public IEnumerator ShatterCrystal(CrystalSummon crystal, float lifetime, GameObject breakParticle)
    {
        yield return new WaitForSeconds(lifetime);
        // The crystal may already be gone when the lifetime ends.
        if (crystal != null)
        {
            Destroy(crystal.gameObject);
        }
    }

    public override void GetParried(HitEvent e)
    {
        SetActiveState(States.Parried);
        cachedKnockbackEvent = e;
        rb.isKinematic = false;

        Vector3 parryTargetPoint = e.hitbox.transform.position;
        Vector3 dirToTarget = parryTargetPoint - transform.position;
        dirToTarget.y = 0;
        // The velocity points horizontally from the mimic toward e.hitbox, plus a fifth of
        // parryKnockback upward; a parryKnockback of 10 gives 10 across and 2 up.
        rb.velocity = dirToTarget.normalized * parryKnockback;
        rb.velocity += Vector3.up * parryKnockback * 0.2f;
        cachedKnockbackEvent.pauseTime = e.pauseTime * 3f;

        // A hiding mimic with a shell leaves hiding without TriggerMimic. Parried is set again
        // because the hiding setter switches to Chase.
        if (hiding && hasMimic)
        {
            StopHiding(false);
            SetActiveState(States.Parried);
        }
        // Stopping coroutines also halts running crystal lines and trails.
        StopAllCoroutines();
    }
}
