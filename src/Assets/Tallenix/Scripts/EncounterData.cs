using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "newEncounterData", menuName = "Game Data/EncounterData")]
public class EncounterData : ScriptableObject {
    public string displayName;
    [TextArea(2, 5)] public string description;
    [SerializeField] public List<Spawn> spawns;

    [Serializable]
    public class Spawn {
        public Enemy enemy;
        public Vector3 position;
        public Vector3 eulerRotation;
        public EnemyState startingState;
        public GameObject[] dropsOnDeath;
        public bool hideOnStart;
    }
}
