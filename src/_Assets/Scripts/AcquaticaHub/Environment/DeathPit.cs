/*
 * Trigger volume that handles whatever falls into it. The player takes 1 damage or dies at once,
 * depending on dealDamage, and then gets the splash sounds; projectiles are destroyed and NPCs
 * respawn.
 */
using UnityEngine;

public class DeathPit : MonoBehaviour
{
    public bool dealDamage = false;
    public bool playSplashSFX = true, playSplashIntoWater = true;

    public void OnTriggerEnter(Collider coll)
    {
        if (coll.gameObject.GetComponent<Player>())
        {
            if (dealDamage)
            {
                coll.gameObject.GetComponent<Player>().TakeDamage(1);
            }
            else
            {
                GameManager.instance.PlayerDied();
            }
            PlayFX();
        }
        if (coll.gameObject.GetComponent<ProjectileEntity>())
        {
            Destroy(coll.gameObject);
        }
        // An NPC that is also an Enemy is skipped, so enemies fall in without respawning.
        if (coll.gameObject.GetComponent<NPC>() && !(coll.gameObject.GetComponent<NPC>() is Enemy))
        {
            Debug.Log(coll.gameObject.name + " is respawning");
            coll.gameObject.GetComponent<NPC>().Respawn();
        }
    }

    /// <summary>
    /// The two sounds are independent; both play by default.
    /// </summary>
    public void PlayFX()
    {
        if (playSplashSFX)
        {
            AudioManager.PlayOneShot("event:/World/Death Pit Impact");
        }
        if (playSplashIntoWater)
        {
            AudioManager.PlayOneShot("event:/World/Death Pit Use");
        }
        
    }
}
