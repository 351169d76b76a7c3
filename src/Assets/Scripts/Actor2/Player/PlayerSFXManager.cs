using UnityEngine;

public enum hitType { AIRHIT, IMPACT }

// The player's one-shot sounds, each played from the event "player" + its name
public class PlayerSFXManager : MonoBehaviour
{
    public static PlayerSFXManager instance;
    public enum sfxType { HURTLANDING }

    public void Awake()
    {
        instance = this;
    }

    public void PlaySfx(hitType type, Vector3 position)
    {
        AudioManager.PlayOneShot("player" + type, position);
    }

    public void PlaySfx(sfxType type, Vector3 position)
    {
        AudioManager.PlayOneShot("player" + type, position);
    }
}
