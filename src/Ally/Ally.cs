/*
 * Makes an Enemy act as a companion. State changes into IdleState remove it with effects, and
 * changes out of IdleState fade it back in. Player respawns archive it when it is too far away or
 * in the wrong medium. Every frame, UpdateGravity either pulls a swimming ally toward the water
 * line or hands movement to virtual movement.
 */
using System.Runtime.CompilerServices;
using Dreamteck.Splines;
using MoreMountains.Tools;
using UnityEngine;

[RequireComponent(typeof(Enemy))]
public class Ally : MonoBehaviour
{
    public Enemy enemy;
    public bool swimToPlayer;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Awake()
    {
        enemy = GetComponent<Enemy>();
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnEnable()
    {
        enemy.OnStateChange += TestReturnToIdle;
        EventManager.instance.OnPlayerRespawned += TestLongDistance;
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnDisable()
    {
        enemy.OnStateChange -= TestReturnToIdle;
        EventManager.instance.OnPlayerRespawned -= TestLongDistance;
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void WarpToPlayer()
    {
        Vector3 bestLoc = Player.instance.transform.position;
        // Random point within 5 units of the player on the ground plane, probed by a ray from
        // height 200 down 400 units on the default layers.
        Vector2 rand = UnityEngine.Random.insideUnitCircle * 5f;
        Vector3 testPoint = bestLoc + new Vector3(rand.x, 0f, rand.y);
        if (Physics.Raycast(new Vector3(testPoint.x, 200f, testPoint.z), Vector3.down, out RaycastHit hit, 400f, Physics.DefaultRaycastLayers))
        {
            // Ground below the player's height cancels the warp. A miss moves the ally straight
            // onto the player's position.
            if (hit.point.y < Player.instance.transform.position.y)
            {
                return;
            }
            bestLoc = new Vector3(testPoint.x, hit.point.y + 1f, testPoint.z);
        }
        transform.position = bestLoc;

    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Update()
    {
        UpdateGravity();
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void TestReturnToIdle(AIState prevState, AIState nextState)
    {
        // Exact type match, so a subclass of IdleState triggers neither branch.
        if (nextState.GetType() == typeof(IdleState)) {
            enemy.DeactivateWithFX();
        } else if (prevState != null && prevState.GetType() == typeof(IdleState)) {
            enemy.view.IntroFadeIn();
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void TestLongDistance()
    {
        // Archived when the player's Underwater flag equals swimToPlayer. Otherwise it is archived
        // only beyond 80 units of 2D distance, with its animator switched off first.
        if (Player.instance.Underwater == swimToPlayer)
        {
            XRObjectSpawner.Instance.ArchiveObject(enemy.gameObject);
            return;
        }
        if (enemy.distance2DToTarget > 80f)
        {
            if (enemy.view.anim != null)
            {
                enemy.view.anim.enabled = false;
            }
            XRObjectSpawner.Instance.ArchiveObject(enemy.gameObject);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void UpdateGravity()
    {
        if (swimToPlayer) {
            const float waterTop = 1.13f; // hardcodey value
            const float swimSpeed = 3f;
            float playerUnderwaterDepth = Player.instance.cc.waterDepth;
            if (playerUnderwaterDepth > 0f) {
                // Target is the player's water depth minus 1.13, measured up from the ally. E.g.
                // depth 3 puts it 1.87 units up, approached at most 3 · deltaTime per frame.
                Vector3 swimUpwards = enemy.transform.position + Vector3.up * (playerUnderwaterDepth - waterTop);
                enemy.cc.velocity = Vector3.zero;
                transform.position = Vector3.MoveTowards(enemy.transform.position, swimUpwards, Time.deltaTime * swimSpeed);
            } else {
                enemy.cc.useGravity = false;
                // With the player out of the water, gravity is off and velocity eases toward a
                // slight 0.002 downward drift.
                enemy.cc.velocity = Vector3.Lerp(enemy.cc.velocity, Vector3.up * -0.002f, Time.deltaTime * 35f);
                enemy.cc.hasControlToken = controlToken.AIAnim;
            }
        } else {
            enemy.cc.hasControlToken = controlToken.VirtualMovement;
        }
    }
}
