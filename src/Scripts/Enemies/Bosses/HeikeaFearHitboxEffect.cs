/*
 * Trigger that fades a fear effect in when a player's hitbox enters and out when one leaves or
 * this object is disabled. It plays either a loop tied to this transform or a one-shot on entry.
 */
using UnityEngine;

public class HeikeaFearHitboxEffect : MonoBehaviour
{
    public Animator fearHitboxEffect;
    public bool useAudioLoop = false;
    public string audioLoop;

    public void OnTriggerEnter(Collider coll)
    {
        var playerHitbox = coll.GetComponent<StaticHitbox>();
        if (playerHitbox != null)
        {
            if (playerHitbox.entity is Player)
            {
                Player player = playerHitbox.entity as Player;
                // Only a living player starts the effect; the first clause matters only if the
                // cast gave nothing.
                if (!player || (player && !player.dead))
                {
                    EnableEffect(playerHitbox.entity);
                }
            }
        }
    }

    public void OnTriggerExit(Collider coll)
    {
        var playerHitbox = coll.GetComponent<StaticHitbox>();
        if (playerHitbox != null)
        {
            if (playerHitbox.entity is Player)
            {
                // Exit fades the effect out for any player, dead or alive.
                DisableEffect();
            }
        }
    }

    public void OnDisable()
    {
        DisableEffect();
    }

    public void EnableEffect(Entity otherEntity)
    {
        if(useAudioLoop)
            AudioManager.StartLoop(audioLoop, transform);
        else
        {
            AudioManager.PlayOneShot("sfx_heikea_fear_hitbox_enter");
        }
        fearHitboxEffect.Play("FadeIn");
    }

    public void DisableEffect()
    {
        // The one-shot used on entry needs no stop, so only the loop is ended.
        if (useAudioLoop)
            AudioManager.StopLoop(audioLoop, transform);
        fearHitboxEffect.Play("FadeOut");
    }
}
