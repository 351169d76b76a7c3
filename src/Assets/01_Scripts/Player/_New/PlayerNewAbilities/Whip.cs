/*
 * Eelectrocute spawns the projectile prefab at the whip and launches it along transform.forward at
 * eelectrocuteSpeed for the player, then restarts the cooldown.
 */
using UnityEngine;

public class Whip : MonoBehaviour
{
    public EelectrocuteProjectileEntity eelectrocuteProjectile;
    public float eelectrocuteSpeed = 20, eelectrocuteCooldown = 1;
    public Cooldown eelectrocuteReady = new Cooldown();

    // Fires the eel projectile forward, then recharges
    public void Eelectrocute()
    {
        if (eelectrocuteProjectile != null)
            Instantiate(eelectrocuteProjectile, transform.position, transform.rotation).Launch(Player.instance, transform.forward * eelectrocuteSpeed);
        eelectrocuteReady.Start(eelectrocuteCooldown);
    }

    public class Cooldown
    {
        float readyTime;
        /// <summary>
        /// Before any Start, readyTime is 0, so the cooldown reads as ready.
        /// </summary>
        public bool value { get { return Time.time >= readyTime; } }

        public void Start(float time)
        {
            readyTime = Time.time + time;
        }
    }
}
