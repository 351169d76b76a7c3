/*
 * At Start, passes the smami and items lists to Level.PopulateLevelTracking and discards its
 * return value.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelObjRef : MonoBehaviour
{
    [SerializeField] public EnemyManager enemyManager;
    [SerializeField] public List<Shell> shells;
    [SerializeField] public List<Shell> smami;
    [SerializeField] public List<InteractableEntity> items;

    public void Start()
    {
        _ = Level.PopulateLevelTracking(smami, items);
    }
}
