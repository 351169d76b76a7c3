/*
 * Keeps a scene-wide list of Enemy components behind a static instance, along with their starting
 * positions and rotations, so they can be put back later. Inspector buttons gather the list, clear
 * it or kill every enemy on it. CollectEnemies fills the list, and CacheStartingTransforms then
 * records one position and rotation per entry in the same order. ResetAllEnemies restores them by
 * index. KillAllEnemies runs a coroutine that handles one living enemy per frame.
 */
using FMODUnity;
using NaughtyAttributes;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class EnemyManager : MonoBehaviour
{


    public static EnemyManager _instance;
    public static EnemyManager instance
    {
        get
        {
            return _instance;
        }
    }

    [SerializeField]
    public List<Enemy> enemies;
    [SerializeField]
    public List<Vector3> enemyPositions;
    [SerializeField]
    public List<Quaternion> enemyRotations;

    public void Awake()
    {
        // Only the first manager to wake becomes the instance; later managers leave it alone and
        // can't be reached through instance.
        if (_instance == null)
        {
            _instance = this;
        }
    }

    public void CacheStartingTransforms()
    {
        // Entries are appended in list order. Index i of both caches belongs to enemies[i] only
        // when the caches start empty and the enemy list isn't reordered afterwards.
        foreach (var enemy in enemies)
        {
            enemyPositions.Add(enemy.transform.position);
            enemyRotations.Add(enemy.transform.rotation);
        }
    }

    public void ResetAllEnemies()
    {
        for (int i = 0; i < enemies.Count; i++)
        {
            // A null slot is skipped but keeps its index, so the enemies after it still line up
            // with their cached transforms.
            if (enemies[i] == null) continue;
            enemies[i].transform.position = enemyPositions[i];
            enemies[i].transform.rotation = enemyRotations[i];
        }

    }

    [Button]
    public void KillAllEnemies()
    {
        StartCoroutine(KillAllSlowly());
    }

    [Button]
    public void CollectEnemies()
    {
        var e = FindObjectsOfType<Enemy>().ToList();
        foreach (var item in e)
        {
            // Repeated presses add nothing twice, and entries already on the list are kept even if
            // they are no longer in the scene.
            if (!this.enemies.Contains(item))
            {
                this.enemies.Add(item);
            }
        }
    }

    [Button]
    public void ClearEnemies()
    {
        this.enemies.Clear();
    }


    public IEnumerator KillAllSlowly()
    {
        foreach (var enemy in enemies)
        {
            if (enemy != null && !enemy.dead)
            {
                // An enemy at 100 health or less gets a self-inflicted death. A tougher one only
                // loses 100 this pass: 250 drops to 150 and it survives.
                if (enemy.health <= 100)
                {
                    HitEvent p = new HitEvent { source = enemy, target = enemy };
                    enemy.Die(p);
                }
                else
                {
                    enemy.TakeDamage(100);
                }
                // The coroutine yields only after handling a living enemy, so deaths come one per
                // frame and skipped entries cost no frame.
                yield return null;
            }

        }
    }

}
