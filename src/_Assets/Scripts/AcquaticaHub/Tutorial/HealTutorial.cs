/*
 * While eventEnabled is set, shows the heal tutorial when an unblocked, damaging hit on this
 * entity leaves its health minus damage, rounded up, at 1, if the tutorial is unread. Example:
 * health 2 and damage 1 qualify; health 2.5 and damage 1.2 do not.
 */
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
        GetComponent<Entity>().Subscribe<HitEvent>(TryDisplayHeal);
    }
    public void OnDisable()
    {
        GetComponent<Entity>().Unsubscribe<HitEvent>(TryDisplayHeal);
    }
    public void TryDisplayHeal(HitEvent e)
    {
        if (!eventEnabled)
        {
            return;
        }
        if(e.damage > 0 && !e.blocked && Mathf.CeilToInt(e.target.health - e.damage) == 1 && TutorialCollection.HasUnread(TutorialCollection.Tutorials.Heal))
        {
            TutorialPopup.ActivatePopUp(TutorialCollection.GetTutorial(TutorialCollection.Tutorials.Heal));
        }
    }
}
