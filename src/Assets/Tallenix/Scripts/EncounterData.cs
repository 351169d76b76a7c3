/*
 * An editor-creatable asset describing an encounter: display name, description, icon and enemy
 * spawns. Each spawn gives a prefab, a placement, a starting state, drops on death and a
 * hidden-at-start flag.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "newEncounterData", menuName = "Game Data/EncounterData")]
public class EncounterData : ScriptableObject {
    public string displayName;
    [TextArea(2, 5)] public string description;
    public Sprite icon;
    [SerializeField] public Spawn[] enemySpawns;

    [Serializable]
    public class Spawn {
        public Enemy enemyPrefab;
        public Vector3 position;
        public Vector3 eulerRotation;
        /// <summary>
        /// The pose is built anew on each read from position and Euler angles, so edits to either
        /// take effect immediately.
        /// </summary>
        public Pose spawnPosition { get { return new Pose(position, Quaternion.Euler(eulerRotation)); } }
        public EnemyState startingState;
        public GameObject[] dropsOnDeath;
        public bool hideOnStart;
    }
}
