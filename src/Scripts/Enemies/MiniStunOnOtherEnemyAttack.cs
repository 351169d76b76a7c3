/*
 * While enabled, listens for any enemy hitting another. If the reporting enemy is a different
 * enemy within radius of this enemy, and at least one of the two teams passes Util.IsPelbeLia,
 * this enemy is stunned for a time taken from stunTime.
 */
using Dreamteck.Splines;
using UnityEngine;

public class MiniStunOnOtherEnemyAttack : MonoBehaviour
{
    public Vector2 stunTime;
    public float radius;
    public Enemy enemy;

    public void OnEnable()
    {
        EventManager.instance.onEnemyHitAnother.AddListener(TryMiniStun);
    }

    public void OnDisable()
    {
        // Mirrors the subscription in OnEnable so disabled components stop receiving events.
        EventManager.instance.onEnemyHitAnother.RemoveListener(TryMiniStun);
    }

    public void TryMiniStun(Enemy e)
    {
        if (this.enemy == null) return;
        if (e == this.enemy) return;
        // Returns only when neither team passes the check; one passing team is enough.
        if (!Util.IsPelbeLia(e.team) && !Util.IsPelbeLia(this.enemy.team)) return;

        if (Vector3.Distance(e.transform.position, this.enemy.transform.position) < radius)
        {
            this.enemy.GotStunned(stunTime.RandomizedOrGlobal());
        }
    }

}
