/*
 * Chooses which entity the player's spear will aim at. A ray is cast from the player's collider
 * centre toward the point at maximum spear distance along the camera's forward direction. If it
 * strikes a Targetable entity, that entity wins outright. Otherwise AreaScanForTargetable supplies
 * candidates, which are filtered by line of sight and a 30-degree cone and then ranked by
 * GetPriorityScore. UpdatePotentialSpearTargetable accepts the result only if TargetableIsValid
 * agrees. Scoring overwrites shared fields (spearCastHit, currentSpearHitType, debugPrint,
 * player.currentRaycastHit), so these describe the last entity scored, which need not be the
 * chosen one.
 */
using Cinemachine;
using MoreMountains.Tools;
using NaughtyAttributes;
using System.Collections.Generic;
using UnityEngine;

public partial class SpearTech
{

    public Player player;
    public bool printDebugs;

    /// <summary>
    /// Only NONE, ENEMY, SHELL, GRAPPLEPOINT and ITEM are ever assigned here. Any other entry falls
    /// through to a bonus of 0 in GetBonusAngleWeight.
    /// </summary>
    public enum SPEARHITTYPE
    {
        NONE,
        ENEMY,
        SHELL,
        GRAPPLEPOINT,
        ITEM,
        COLLECTABLE,
        CORPSE,
        Empowered,
        Free,
        GRAPPLE,
        None,
        Normal,
        Shell
    }
    public SPEARHITTYPE currentSpearHitType;

    public string debugPrint;
    /// <summary>
    /// Holds the last raycast hit from either the aim cast or a scoring cast. A cast that hits
    /// nothing leaves a default hit with a null collider.
    /// </summary>
    public RaycastHit spearCastHit;
    public class SpearTargetingResult
    {
        public bool success;
        public Entity target;
        public RaycastHit hit;
        /// <summary>
        /// Entity is a Unity component, so a destroyed target compares equal to null and makes this
        /// false even when success is set.
        /// </summary>
        public bool valid => success && target != null;
    }
    public SpearTargetingResult currentSpearTargetResult;

    public Entity currentSpearTarget
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get
        {
            // Returns null both when no result has been stored and when the stored result has no
            // target.
            return currentSpearTargetResult == null ? null : currentSpearTargetResult.target;
        }
    }

    public List<Entity> potentialSpearTargetables;
    public int distanceWeight;
    public int angleWeight;

    /// <summary>
    /// True when the aim ray, capped at maxSpearDistance, hits anything on the selection layers.
    /// Callers can check this before reading throwRaycastDistanceRatio, which throws on a miss.
    /// </summary>
    public bool throwRaycastWithinDistance
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get
        {
            Vector3 playerCenter = player.collider.bounds.center;

            Vector3 cameraForward = player.GetCurrentCamera().transform.forward;
            Ray cameraRay = new Ray(player.transform.position, cameraForward);
            // The destination lies on a ray from the player's transform along the camera's forward
            // direction. Aiming the collider-centre ray at that point makes the spear converge on
            // what the camera looks at instead of running parallel to it.
            Vector3 cameraDestination = cameraRay.GetPoint(player.maxSpearDistance);

            Ray playerRay = new Ray(playerCenter, cameraDestination - playerCenter);
            RaycastHit hit;
            Physics.Raycast(playerRay, out hit, player.maxSpearDistance, player.selectionLayerMask);
            return hit.collider != null;
        }
    }

    /// <summary>
    /// Gives the hit distance as a fraction of maxSpearDistance. For example, a hit 5 units away
    /// with a maximum of 20 gives 0.25.
    /// </summary>
    public float throwRaycastDistanceRatio
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get
        {
            Vector3 playerCenter = player.collider.bounds.center;

            Vector3 cameraForward = player.GetCurrentCamera().transform.forward;
            Ray cameraRay = new Ray(player.transform.position, cameraForward);
            Vector3 cameraDestination = cameraRay.GetPoint(player.maxSpearDistance);

            Ray playerRay = new Ray(playerCenter, cameraDestination - playerCenter);
            RaycastHit hit;
            Physics.Raycast(playerRay, out hit, player.maxSpearDistance, player.selectionLayerMask);
            // A miss has no meaningful distance, so this throws rather than returning a value.
            if (hit.collider == null)
            {
                throw new System.Exception("Trying to operate on out of bounds spearcast");
            }

            Vector3 playerToHit = hit.point - playerCenter;

            return playerToHit.magnitude / player.maxSpearDistance;
        }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public SpearTargetingResult UpdatePotentialSpearTargetable()
    {
        SpearTargetingResult result = UpdatePotentialSpearTargetable_impl();

        // Both the impl's success flag and the validity rules must pass. A failing result becomes
        // null, so callers test for null rather than for success.
        bool valid = result.valid && TargetableIsValid(result.target);

        return valid ? result : null;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public SpearTargetingResult UpdatePotentialSpearTargetable_impl()
    {
        Vector3 playerCenter = player.collider.bounds.center;

        Vector3 cameraForward = player.GetCurrentCamera().transform.forward;
        Ray cameraRay = new Ray(player.transform.position, cameraForward);
        Vector3 cameraDestination = cameraRay.GetPoint(player.maxSpearDistance);

        Ray playerRay = new Ray(playerCenter, cameraDestination - playerCenter);
        RaycastHit hit;
        Physics.Raycast(playerRay, out hit, player.maxSpearDistance, player.selectionLayerMask);


        if (player.printRaycastDebug)
        {
            Debug.DrawRay(playerCenter, cameraDestination - playerCenter, Color.red, 3.0f);
        }

        // Stored even on a miss, so spearCastHit can hold a null collider here.
        this.spearCastHit = hit;

        if (hit.collider != null)
        {
            if (player.printRaycastDebug)
            {
                Debug.Log("Regular spearcast hit " + hit.collider.name);
            }

            // Searching parents lets a hit on a child collider resolve to the entity that owns it.
            Entity firstEntity = hit.collider.GetComponentInParent<Entity>();

            if (firstEntity != null && firstEntity.IsOfEntityGroup(EntityGroup.Targetable))
            {
                if (player.printRaycastDebug)
                {
                    Debug.Log("Hit targetable entity");
                    Debug.DrawRay(hit.point, Vector3.up, Color.green, 10.0f);
                }

                // Only this direct-hit path carries the real RaycastHit. Results chosen by the
                // area scan return a default hit.
                return new SpearTargetingResult()
                {
                    success = true,
                    target = firstEntity,
                    hit = hit
                };
            }
            else
            {
                if (player.printRaycastDebug)
                {
                    Debug.Log("Hit non-targetable entity");
                    Debug.DrawRay(hit.point, Vector3.up, Color.yellow, 10.0f);
                }
            }
        }

        // Reached when the aim ray missed or struck something that is not Targetable. It falls
        // back to nearby candidates.
        List<Entity> potentialSpearTargetables = AreaScanForTargetable();
        if (potentialSpearTargetables.Count == 0)
        {
            if (player.printRaycastDebug)
            {
                Debug.Log("0 area potential spear results");
            }

            return new SpearTargetingResult() { success = false, target = null, hit = default };
        }

        //base priority
        Entity highestPriority = null;
        foreach (Entity potentialTargetable in potentialSpearTargetables)
        {
            // Null entries are skipped so that a stale candidate cannot end the scan.
            if (potentialTargetable == null)
            {
                continue;
            }

            if (player.printRaycastDebug)
            {
                Debug.DrawLine(playerCenter, potentialTargetable.GetComponent<Collider>().bounds.center, Color.green, 3.0f);
            }

            Vector3 targetableSpearPoint = GetSpearPoint(potentialTargetable);

            // A candidate must first pass the line-of-sight test and then lie inside the cone.
            // Failing either one drops it without scoring.
            if (TestTargetableHasLineOfSight(potentialTargetable, playerCenter))
            {
                if (!IsWithinTargetableRegion(potentialTargetable, targetableSpearPoint, playerCenter, cameraDestination, cameraForward))
                {
                    if (player.printRaycastDebug)
                    {
                        Debug.Log($"Lost out due to not being within region. Player position = {player.transform.position}, Pos2 = {cameraDestination}");
                    }

                    continue;
                }
            }
            else
            {
                if (player.printRaycastDebug)
                {
                    Debug.Log($"Lost out due to not having line of sight");
                }

                continue;
            }

            // The first survivor becomes the best so far without being scored. Each later survivor
            // is scored against it.
            if (highestPriority == null)
            {
                highestPriority = potentialTargetable;
            }
            else
            {
                // CompareTargetables uses a strict greater-than, so on a tie the earlier candidate
                // is kept. The current best is rescored on every comparison.
                if (CompareTargetables(potentialTargetable, highestPriority, GetSpearPoint(potentialTargetable), GetSpearPoint(highestPriority), playerCenter, cameraForward))
                {
                    highestPriority = potentialTargetable;
                }
            }
        }

        // Every candidate was null or was filtered out.
        if (highestPriority == null)
        {
            return new SpearTargetingResult() { success = false, target = null, hit = default };
        }
        else
        {
            return new SpearTargetingResult()
            {
                success = true,
                target = highestPriority,
                hit = default
            };
        }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public bool TestTargetableHasLineOfSight(Entity targetable, Vector3 playerCenter)
    {
        // A first cast toward the spear point must hit the target's own GameObject. A collider on
        // a child or parent object does not count.
        Vector3 targetableSpearPoint = GetSpearPoint(targetable);

        Debug.DrawLine(playerCenter, targetableSpearPoint);

        RaycastHit hit;
        Physics.Raycast(playerCenter, targetableSpearPoint - playerCenter, out hit, player.maxSpearDistance, player.lineOfSightLayerMask);

        if (hit.collider == null || hit.collider.gameObject != targetable.gameObject)
        {
            // A second cast toward the same point is tried. If it reaches the target, the target's
            // own HasLineOfSight flag decides the result.
            Physics.Raycast(playerCenter, (targetableSpearPoint - playerCenter).normalized, out hit, player.maxSpearDistance, player.lineOfSightLayerMask);

            if (hit.collider == null || hit.collider.gameObject != targetable.gameObject)
            {
                return false;
            }

            Entity entity = hit.collider.gameObject.GetComponent<Entity>();

            if (entity != null && entity.HasLineOfSight)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        return true;
    }

    [System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public bool IsWithinTargetableRegion(Entity targetable, Vector3 targetableSpearPoint, Vector3 playerPosition, Vector3 cameraPosition, Vector3 cameraForward)
    {
        // This rotates the visible spear hand toward the camera destination as a side effect. The
        // cone is centred on the hand's new forward direction.
        player.spearHandVisual.LookAt(cameraPosition);
        Vector3 spearHandForward = player.spearHandVisual.forward;
        Debug.DrawRay(playerPosition, spearHandForward * 5.0f, Color.yellow,5.0f);

        // SignedAngle returns the full angle between the two directions and takes only its sign
        // from the up axis. Vertical offset therefore counts toward the 30-degree limit as well.
        float angleDif = Vector3.SignedAngle(spearHandForward, targetableSpearPoint - playerPosition, Vector3.up);

        return Mathf.Abs(angleDif) < 30.0f;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public float GetPriorityScore(Entity targetable, Vector3 targetableSpearPoint, Vector3 playerCenter, Vector3 cameraForward)
    {
        Vector3 playerToTargetable;

        // If the cast toward the spear point hits something, the distance runs to that hit point.
        // Otherwise it runs to the centre of the target's collider.
        if (Physics.Raycast(playerCenter, targetableSpearPoint - playerCenter, out spearCastHit, player.maxSpearDistance, player.selectionLayerMask))
        {
            playerToTargetable = spearCastHit.point - playerCenter;
            player.currentRaycastHit = spearCastHit;
        }
        else
        {
            playerToTargetable = targetable.collider.bounds.center - playerCenter;
        }

        // The hit type is reset on every call. It is set again only when the cast hits something
        // other than the target itself.
        currentSpearHitType = SPEARHITTYPE.NONE;
        if (spearCastHit.collider != null)
        {
            if (spearCastHit.collider.gameObject == targetable.gameObject)
            {
                //point is on targetable, don't score
                return 0.0f;
            }
            else
            {
                debugPrint = "Grapple points contact: " + spearCastHit.collider.name;

                // These checks compare exact types, so a subclass of one of these types is left as
                // NONE and gets no bonus.
                if (targetable.GetType() == typeof(Shell))
                {
                    currentSpearHitType = SPEARHITTYPE.SHELL;
                }
                else if (targetable.GetType() == typeof(Enemy))
                {
                    currentSpearHitType = SPEARHITTYPE.ENEMY;
                }
                else if (targetable.GetType() == typeof(GrapplePointEntity))
                {
                    currentSpearHitType = SPEARHITTYPE.GRAPPLEPOINT;
                }
                else if (targetable.GetType() == typeof(Item))
                {
                    currentSpearHitType = SPEARHITTYPE.ITEM;
                }

            }
        }

        // The distance term lies between -1 and 1. For example, with a maximum of 20, a target 5
        // units straight ahead gives 0.75 times its alignment with the camera, which is 0.75.
        Vector3 distVector = playerToTargetable.normalized * (1.0f - (playerToTargetable.magnitude / player.maxSpearDistance));
        float score = Vector3.Dot(distVector, cameraForward) * distanceWeight;
        score /= distanceWeight;

        float relativeAngle = Mathf.Abs(Vector3.SignedAngle(cameraForward, playerToTargetable.normalized, Vector3.up));

        // The angle term falls linearly from 100 at 0 degrees to 0 at 60 degrees and beyond. For
        // example, 30 degrees gives 50, so this term outweighs the distance term.
        float angleScore = 100.0f * (60.0f - (Mathf.Clamp(relativeAngle, 0, 60))) / 60;

        score += (angleScore * angleWeight) / angleWeight;

        // The type bonus is added last. For example, a grapple point 5 units straight ahead scores
        // 0.75 + 100 + 15 = 115.75.
        score += GetBonusAngleWeight(currentSpearHitType);

        return score;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public float GetBonusAngleWeight(SPEARHITTYPE type)
    {
        // Grapple points get the largest bonus (15), shells and items get 10, and every other type
        // gets 0.
        switch (type)
        {
            case SPEARHITTYPE.NONE:
                break;
            case SPEARHITTYPE.ENEMY:
                break;
            case SPEARHITTYPE.SHELL:
                return 10.0f;
            case SPEARHITTYPE.GRAPPLEPOINT:
                return 15.0f;
            case SPEARHITTYPE.ITEM:
                return 10.0f;
            default:
                break;
        }
        return 0.0f;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public bool TargetableIsValid(Entity targetable)
    {
        if (targetable == null)
        {
            return false;
        }

        // The entity on the root object is checked first. The passed entity is used only when the
        // root has none.
        Entity _entity = targetable.transform.root.GetComponent<Entity>();
        if (_entity == null) { _entity = targetable; }
        if (_entity == null) { return false; }

        if (!_entity.IsOfEntityGroup(EntityGroup.Targetable))
        {
            return false;
        }

        if (_entity is Enemy)
        {
            var enemy = _entity as Enemy;

            // An enemy with no target or a dead enemy is never valid.
            if (!enemy.target || enemy.dead)
            {
                return false;
            }
            // Every path for a flinching enemy reaches true. A tough one also has its flinch
            // coroutine stopped and isFlinching cleared, so this check changes enemy state.
            if (enemy.isFlinching)
            {
                if (enemy.tough)
                {
                    enemy.StopCoroutine(enemy.flinchCoroutine);
                    enemy.isFlinching = false;
                }
                else if (enemy is Crawler && !player.onGround
                    || enemy.isThrowable)
                {
                    return true;
                }
            }
            else if (!enemy.idle)
            {
                return false;
            }
        }
        else if (_entity is Shell)
        {
            var shell = _entity as Shell;

            // The player's own shell and the shell the player is carrying cannot be speared.
            if (player.shell != null && player.shell == shell)
            {
                return false;
            }

            if (player.carriedShell != null && player.carriedShell == shell)
            {
                return false;
            }
        }
        else if (_entity is GrapplePointEntity)
        {
            var gp = _entity as GrapplePointEntity;

            // A grapple point that is already in use is rejected.
            if (gp.IsBeingUsed)
            {
                return false;
            }
        }
        else if (_entity is WaterHumanTownspeople)
        {
            var humanTownsperson = _entity as WaterHumanTownspeople;

            // A townsperson is valid only after falling over.
            return humanTownsperson.hasFallenOver;
        }

        return true;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public bool CompareTargetables(Entity first, Entity second, Vector3 firstSpearPoint, Vector3 secondSpearPoint, Vector3 playerCenter, Vector3 cameraForward)
    {
        // With no entity to compare against, the first entity wins.
        if (second == null)
        {
            return true;
        }

        // The second entity is scored last, so the shared scoring fields describe it once this
        // returns.
        return GetPriorityScore(first, firstSpearPoint, playerCenter, cameraForward) > GetPriorityScore(second, secondSpearPoint, playerCenter, cameraForward);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void DebugSpearableList()
    {
        if (currentSpearTarget == null)
        {
            return;
        }

        Debug.Log("caught " + currentSpearTarget.label);

        if (currentSpearTarget.GetType() == typeof(Enemy))
        {
            Debug.Log("Enemy " + currentSpearTarget.transform.parent.name);
        }

        Debug.DrawRay(currentSpearTarget.collider.bounds.center, Vector3.up, Color.green);
        // Approximates the player's centre as half the player's height above the transform. The
        // targeting code uses the collider's bounds centre instead.
        Vector3 playerCenter = player.transform.position + (player.transform.up * player.playerHeight * 0.5f);
        Debug.DrawRay(playerCenter, player.transform.up, Color.blue);
        Debug.DrawLine(playerCenter, currentSpearTarget.collider.bounds.center);
    }
}
