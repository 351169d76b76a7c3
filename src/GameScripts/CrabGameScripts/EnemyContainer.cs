/*
 * Appends every Enemy on this object or its children to enemies at Awake.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnemyContainer : MonoBehaviour
{
    public List<Enemy> enemies;

    public void Awake()
    {
        enemies.AddRange(GetComponentsInChildren<Enemy>());
    }
}
