/*
 * On state entry, shows the tutorial popup if it is unread and the enemy's health ratio is at
 * least HPrequirement.
 */
using UnityEngine;

public class PlayTutorialOnEntry : AIStateHelper
{
    public TutorialCollection.Tutorials tutorial;
    [Range(0, 1)] public float HPrequirement;

    public override void OnStateEntered()
    {
        if (enemy.healthRatio >= HPrequirement && TutorialCollection.HasUnread(tutorial))
            TutorialPopup.ActivatePopUp(tutorial);
    }
}
