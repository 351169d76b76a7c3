using UnityEngine;

// The character an enemy aims at, as that enemy sees it: its center, how many enemies took it on before this one, the aim offset
public class EnemyTarget
{
    public Character character;
    public Transform center;
    public int sortOrder;
    public Vector3 offset;
    public float offsetAngle;

    public static EnemyTarget Of(Enemy enemy)
    {
        Character c = enemy.aggroTarget;
        if (c == null) return null;
        int order = 0;
        foreach (Enemy e in Enemy.activeEnemies)
        {
            if (e == enemy) break;
            if (e.aggro && e.aggroTarget == c) order++;
        }
        Vector3 offset = enemy.aggroTargetOffset;
        return new EnemyTarget { character = c, center = c is Player p && p.targetTransform != null ? p.targetTransform : c.transform, sortOrder = order, offset = offset, offsetAngle = Mathf.Atan2(offset.y, offset.x) * Mathf.Rad2Deg };
    }
}
