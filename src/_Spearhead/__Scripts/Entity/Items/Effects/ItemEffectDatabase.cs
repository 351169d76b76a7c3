using UnityEngine;

//The status effects and effect particles that the player's items give
[CreateAssetMenu(menuName = "Game Data/Item Database")]
public class ItemEffectDatabase : ScriptableObject
{
    public StatusEffect focus;
    public StatusEffect flame;
    public GunkEffect gunk;
    public ParticleSystem poofEffectParticle;
}
