/*
 * Keeps the room's list of enemy characters, empty until filled.
 */
using System.Collections.Generic;
using UnityEngine;

public class DungeonRoom : MonoBehaviour
{
	public List<Character> currentEnemies = new List<Character>();
}
