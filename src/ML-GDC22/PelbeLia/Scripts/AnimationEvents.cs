using UnityEngine;

// An enemy's animation events raised by name (from its AI states): the animator trigger and the enemy's method of that name
public class AnimationEvents
{
    readonly Enemy enemy;

    public AnimationEvents(Enemy enemy)
    {
        this.enemy = enemy;
    }

    public void Trigger(string name)
    {
        if (enemy.animator != null)
            enemy.animator.SetTrigger(name);
        enemy.SendMessage(name, SendMessageOptions.DontRequireReceiver);
    }
}
