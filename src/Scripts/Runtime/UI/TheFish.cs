using UnityEngine;

// A fish to catch in the fishing game: an enemy with the fishing stats of its EnemyStats
public class TheFish : Enemy
{
    public Animator anim;
}
