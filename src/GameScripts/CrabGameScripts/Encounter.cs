/*
 * Spawns the enemies described by an EncounterData asset, tracks them, and ends the fight when the
 * last one dies. Start spawns them through LoadEncounter, while SpawnHere and ReloadEncounter run
 * DespawnEncounter, InitEncounter and StartEncounter in that order. InitSpawn is the shared step
 * that places an enemy, gives it its spawn data and adds it to spawnedEnemies. StartEncounter
 * subscribes DeathListener to each enemy's DeathEvent. DeathListener records a score and calls
 * EndCombat once spawnedEnemies is empty, which fires the InteractableEntity.
 */
using System;
using System.Collections.Generic;
using FMODUnity;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Serialization;
#pragma warning disable 0649


public class Encounter : MonoBehaviour
{
    /// <summary>
    /// EndCombat fires this; when it is left unset, Start fills it from a component on the same
    /// object.
    /// </summary>
    public InteractableEntity interact;
    public enum EncounterState { NotSetup, Idle, CombatActive, CombatComplete}
    
    [Expandable] 
    public EncounterData encounter;

    public EncounterState currentState = EncounterState.Idle;

    /// <summary>
    /// Holds every enemy InitSpawn has created and not yet removed; DeathListener removes dead ones
    /// and DespawnEncounter clears the list.
    /// </summary>
    [ReadOnly]public List<Enemy> spawnedEnemies;

    /// <summary>
    /// When true, SpawnHere adds new enemies to those already spawned instead of clearing them
    /// first.
    /// </summary>
    public bool additiveSpawn;

    public bool hasEnemies => spawnedEnemies.Count > 0;
    public bool finishedEncounter { get { return currentState == EncounterState.CombatComplete; } }

    // What keeps the encounter from being fought, or null when it is ready
    public string ErrorCheckEncounter()
    {
        if (encounter == null) return $"Encounter {name}: no encounter data";
        if (spawnedEnemies.Count == 0 || spawnedEnemies[0] == null) return $"Encounter {name}: no enemies spawned";
        return null;
    }

    public void Start()
    {
        if (interact == null) { interact = GetComponent<InteractableEntity>(); }

        // Enemies spawned here are placed but not started: they get no Follow state and no death
        // listener until StartEncounter runs.
        if (encounter)
        {
            LoadEncounter(encounter);
        }
    }

    [Button]
    public void SpawnHere()
    {
        print($"Encounter {name}: Checking for Spawns");
        if(encounter)
        {
            print($"Encounter {name}: Spawning Enemies...");
            if (!additiveSpawn) DespawnEncounter();
            InitEncounter();
            StartEncounter();
        }
    }

    [Button]
    [EnableIf(nameof(hasEnemies))]
    public void SetPositions()
    {
        // Pairs spawnedEnemies[i] with encounter.enemySpawns[i], so the list must be in spawn
        // order and no longer than enemySpawns.
        for (int i = 0; i < spawnedEnemies.Count; i++)
        {
            if (spawnedEnemies[i] == null)
            {
                continue;
            }
            spawnedEnemies[i].transform.position = encounter.enemySpawns[i].spawnPosition.position;
            spawnedEnemies[i].transform.rotation = encounter.enemySpawns[i].spawnPosition.rotation;
        }
    }

    // Removing SpawnedEnemies
    [Button("Clear Encounter")]
    [EnableIf(nameof(hasEnemies))]
    public void DespawnEncounter()
    {
        for (var i = 0; i < spawnedEnemies.Count; i++) {
            if (spawnedEnemies[i] != null) {
                // Unsubscribing first keeps the destroyed enemy's DeathEvent from reaching
                // DeathListener.
                spawnedEnemies[i].DeathEvent.RemoveListener(DeathListener);
                // Destroy is deferred to the end of the frame and only allowed in play mode; in
                // the editor the object is removed at once with DestroyImmediate.
                if (Application.isPlaying)
                {
                    Destroy(spawnedEnemies[i].gameObject);
                }
                else
                {
                    DestroyImmediate(spawnedEnemies[i].gameObject);
                }
            }
        }
        spawnedEnemies.Clear();
    }
    
    // Spawn Enemies at Spawn Points
    [Button]
    [EnableIf(nameof(hasEnemies))]
    public void InitEncounter()
    {
        foreach (var enemySpawn in encounter.enemySpawns)
        {
            var enemy =
                Instantiate(enemySpawn.enemyPrefab, enemySpawn.spawnPosition.position, enemySpawn.spawnPosition.rotation);
            
            InitSpawn(enemy,enemySpawn);
        }
    }

    // Enemy SetData
    public void InitSpawn(Enemy spawn, EncounterData.Spawn data)
    {
        spawn.RepositionSpawn(data.spawnPosition.position,data.spawnPosition.rotation);
        
        spawn.SetEnemyData(data);
        
        spawnedEnemies.Add(spawn);
    }
    
    // Initial Encounter
    [Button]
    public void StartEncounter()
    {
        currentState = EncounterState.CombatActive;
        foreach (var enemySpawn in spawnedEnemies) {
            if (enemySpawn == null) continue;
            enemySpawn.SetState("Follow");
            enemySpawn.DeathEvent.AddListener(DeathListener);
            enemySpawn.IsAlive = true;
        }
    }

    // Subscribed to Enemy Death Event throughout runtime
    public void DeathListener(Enemy e)
    {
        spawnedEnemies.Remove(e);
        // The score is the fraction of spawns defeated so far: with 4 spawns and 3 left it records
        // 1 - 3/4 = 0.25, and it records 1 after the last death.
        FightclubMenu.RecordScore(encounter, 1f - spawnedEnemies.Count / (float)encounter.enemySpawns.Length);

        if (spawnedEnemies.Count <= 0) {
            EndCombat();
        }
    }

    public void EndCombat()
    {
        currentState = EncounterState.CombatComplete;
        // Lets the attached interactable react to the end of the fight.
        interact.OnInteract();
        print($"Encounter {name}: Complete");
    }

    /// <summary>
    /// Runs the same sequence as SpawnHere, but it always clears existing enemies first and does
    /// not check that encounter data is set.
    /// </summary>
    public void ReloadEncounter()
    {
        DespawnEncounter();
        InitEncounter();
        StartEncounter();
    }
    
    // LoadEncounter for Runtime Enemy Behaior
    public void LoadEncounter(EncounterData data)
    {
        // Entries without a prefab are skipped; each kept entry goes through InitSpawn with its
        // own position and data.
        if (data.enemySpawns.Length == 0) return;
        for (var i = 0; i < data.enemySpawns.Length; i++)
        {
            if (data.enemySpawns[i].enemyPrefab == null) continue;
            
            // The local named encounter holds the spawned Enemy, not the EncounterData field.
            var encounter = Instantiate(data.enemySpawns[i].enemyPrefab, data.enemySpawns[i].spawnPosition.position, data.enemySpawns[i].spawnPosition.rotation);
            InitSpawn(encounter,data.enemySpawns[i]);
        }
    }
}
