/*
 * Reading count first removes null or dead entries, so it changes the list. AddEnemy skips
 * duplicates.
 */
using System.Collections.Generic;

// Counts the spawned enemies still standing
public class EnemyCounter
{
	public List<Enemy> enemies = new List<Enemy>();

	public int count
	{
		get
		{
			enemies.RemoveAll(e => e == null || e.dead);
			return enemies.Count;
		}
	}

	public void AddEnemy(Enemy enemy)
	{
		if (!enemies.Contains(enemy))
			enemies.Add(enemy);
	}
}
