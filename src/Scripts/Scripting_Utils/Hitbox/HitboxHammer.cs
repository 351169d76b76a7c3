/*
 * Hammer hitbox whose damage grows with the player's strength: each 20 strength adds 100%, so a
 * strength of 10 gives 1.5 times the damage. The player is fetched from attacker on first read and
 * cached.
 */
using UnityEngine;

public class HitboxHammer : Hitbox
{
    public Player _p = null;
    public Player player
    {
        get
        {
            if (_p == null)
                _p = attacker.GetComponent<Player>();

            return _p;
        }
    }

    public override float damageData
    {
        get => base.damageData * (1 + (player.statusEffects.strength.value / 20f));
        set => base.damageData = value;
    }
}
