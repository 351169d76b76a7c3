using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Playables;
using HealthStates;

public class HealTutorial : MonoBehaviour
{
    public bool eventEnabled;
    public void OnEnable()
    {
        CallbackChain.Add(gameObject, this, "approvedHit", TryDisplayHeal);
    }
    public void OnDisable()
    {
        CallbackChain.Remove(gameObject, "approvedHit", TryDisplayHeal);
    }
    public void TryDisplayHeal(HitEvent e)
    {
        if (!eventEnabled)
        {
            return;
        }
        if(e.finalDamage > 0 && e.finalShields == 0 && e.hit.healthState.slotCount + e.hit.healthState.carrotBonus == 1)
        {
            TutorialDisplay.DisplayTutorial("HealTutorial");
        }
    }
}
