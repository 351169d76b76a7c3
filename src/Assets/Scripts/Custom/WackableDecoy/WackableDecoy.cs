/*
 * A decoy character that holds a spawned copy of a shell, belongs to both teams and never bounces
 * the player. When it dies, it plays a burst sound and debris, shatters its WackablePiece
 * children, launches the player upward and destroys itself. OnDestroy then stops its coroutines
 * and releases the shell it was set up with.
 */
using System.Collections.Generic;
using NaughtyAttributes;
using Beebyte.Obfuscator;
using UnityEngine;
using Pathfinding;

public class WackableDecoy : Character
{
    public Shell decoyShell;

    public Transform shellSpot;

    public List<Enemy> localEnemies = new List<Enemy>();
    public float normalDmg;

    // Scales the decoy by curve over time seconds
    public System.Collections.IEnumerator EaseRoutine(AnimationCurve curve, float time)
    {
        // The starting scale is captured once, so each frame scales the original size rather than
        // compounding. The final line applies curve(1) because the loop can exit before t reaches
        // time.
        Vector3 scale = transform.localScale;
        for (float t = 0; t < time; t += Time.deltaTime)
        {
            transform.localScale = scale * curve.Evaluate(t / time);
            yield return null;
        }
        transform.localScale = scale * curve.Evaluate(1);
    }

    public override bool bouncePlayer
    {
        get
        {
            return false;
        }
    }

    public override Entity.TEAM team
    {
        get
        {
            return Entity.TEAM.BOTH;
        }
    }

    /// <summary>
    /// Overridden with an empty body, so the base per-frame update does not run for the decoy.
    /// </summary>
    public override void UpdateEntity()
    {
    }

    [Skip]
    public void SetupDecoy(Shell shell)
    {

        // decoyShell keeps the shell passed in, while the spawned copy is the one parented to
        // shellSpot and given a 1.3-second forced transition. ResetShell later works on
        // decoyShell, not on the copy.
        decoyShell = shell;
        var newShell = decoyShell.Spawn();
        newShell.transform.SetParent(shellSpot);
        newShell.transform.localPosition = Vector3.zero;
        newShell.forceTransition = new ShellTransition(ShellTransition.SHELL_TRANSITION_TYPES.TIME, 1.3f, newShell.ReturnSpot, newShell.Sleep);
        newShell.hurtCaller.enabled = false;
        newShell.grounded = true;
    }

    [Button]

    public void EnableAggroAura()
    {
        AggroEnemies();

        gameObject.GetComponentInChildren<SegmentedMesh>().Recreate();
    }

    [Button]
    [Skip]
    public void CollectLocalEnemies()
    {
        localEnemies.Clear();
        localEnemies.AddRange(GameObject.FindObjectsOfType<Enemy>());
        // Sorts nearest first by distance from the decoy, recomputing both distances on each
        // comparison.
        localEnemies.Sort((x, y) => Vector3.Distance(this.transform.position, x.transform.position).CompareTo(Vector3.Distance(this.transform.position, y.transform.position)));
    }

    [Skip]
    public void CollectOverlapEnemies()
    {
        Debug.LogError("wackinator");
        localEnemies.Clear();
    }

    [Button]
    [Skip]

    public void AggroEnemies()
    {
        Debug.LogError("steve");
    }


    public override bool ProcessHitEvent(HitEvent e)
    {
        try
        {
        }
        catch (System.Exception j)
        {
            Debug.LogError("steve. steve. steve. steve. " + j);
        }
        return true;
    }
    [Skip]
    public override void Die(HitEvent killEvent)
    {
        AudioSource source = AudioClipPool.Request("Burst").PlayClipAtPoint(SoundDB.singleton.characterTable, this.transform.position);
        source.pitch = UnityEngine.Random.Range(0.7f, 1.3f);
        ParticlePool.InstantiateParticle("WackableDebrisFinale", this.transform.position, Quaternion.identity, null);
        foreach (WackablePiece piece in GetComponentsInChildren<WackablePiece>())
        {
            piece.Splode();
        }
        Player.instance.ApplyKnockback(Vector3.up * Player.instance.playerStats.jumpForce * 3);
        Player.instance.stateTimer = 0;
        _health = 0;
        AnimationCurve newCurve = new AnimationCurve();
        // The keys span only 0 to 0.35 of normalized time: the scale dips to 0.9 at 0.25, returns
        // to 1 at 0.35, and stays at the last key's value of 1 after that.
        newCurve.keys = new Keyframe[3] {
            new Keyframe(0.0f, 1.00f),
            new Keyframe(.25f, .9f),
            new Keyframe(.35f, 1.0f),
        };
        StartCoroutine(EaseRoutine(newCurve, 0.15f));
        normalDmg += 2;
        Destroy(gameObject);
    }

    public void OnDestroy()
    {
        StopAllCoroutines();
        ResetShell();
    }

    public void ResetShell()
    {
        if (decoyShell)
        {
            decoyShell.forceTransition = null;
            decoyShell.hasHome = false;
            decoyShell = null;
        }
    }
}
