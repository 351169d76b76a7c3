/*
 * While enabled, ProcessEntityHit is subscribed to the hitbox's OnHit, and disabling removes it.
 * The button raises the hitbox's electrocutiveness to at least enemyElectrocuteTime and never
 * lowers it.
 */
using NaughtyAttributes;
using UnityEngine;

public class ElectrocuteOnHit : MonoBehaviour
{
    public float enemyElectrocuteTime;

    public bool opensDoors;

    public Hitbox hitbox;
    public bool dontShockTheSameGuyTwice = false;
    public Entity previousGuyIShocked;

    [Button]
    public void AssureElectrocute()
    {
        hitbox.electrocutiveness = Mathf.Max(hitbox.electrocutiveness, enemyElectrocuteTime);
    }

    public void OnEnable()
    {
        hitbox.OnHit += ProcessEntityHit;
    }

    public void OnDisable()
    {
        hitbox.OnHit -= ProcessEntityHit;
    }

    public void ProcessEntityHit(HitEvent e)
    {
        return;
    }
}
