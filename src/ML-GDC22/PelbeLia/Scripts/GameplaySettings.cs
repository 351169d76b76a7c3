/*
 * Gameplay tuning asset, loaded once from Resources under "GameplaySettings"; if none is found, a
 * fresh instance with default values is used and cached.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Game Data/Gameplay Settings")]
public class GameplaySettings : ScriptableObject
{
    public static GameplaySettings _s;

    public static GameplaySettings s
    {
        get
        {
            return _s ? _s : _s = Resources.Load<GameplaySettings>("GameplaySettings") ?? CreateInstance<GameplaySettings>();
        }
    }

    public float dropDelay = 1f;
}
