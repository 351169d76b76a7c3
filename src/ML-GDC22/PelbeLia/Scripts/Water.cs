/*
 * A static instance, set on wake, spawns chum objects as children of the water.
 */
using UnityEngine;

public class Water : MonoBehaviour
{
    public static Water instance;
    public ChumObject chumPrefab;

    public void Awake()
    {
        instance = this;
    }

    public void TryChum(Vector3 position, PlayerInputRewired source, Color color, ChumObject.ChumReason reason)
    {
        // Without a prefab the call does nothing.
        if (!chumPrefab)
            return;
        ChumObject chum = Instantiate(chumPrefab, position, Quaternion.identity, transform);
        chum.reason = reason;
        GameParticles.ColorParticles(chum.gameObject, color);
    }
}
