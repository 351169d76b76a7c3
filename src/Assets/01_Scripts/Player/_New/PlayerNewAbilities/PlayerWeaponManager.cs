/*
 * Publishes the scene's whip holder statically through i, set in Awake.
 */
using UnityEngine;

public class PlayerWeaponManager : MonoBehaviour
{
    public static PlayerWeaponManager i;
    public Whip whip;

    public void Awake()
    {
        i = this;
    }
}
