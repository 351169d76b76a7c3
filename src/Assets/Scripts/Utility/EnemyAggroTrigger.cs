/*
 * When a collider tagged Player enters this trigger, aggroes the assigned enemy and can deactivate
 * itself so it fires only once.
 */
using UnityEngine;

public class EnemyAggroTrigger : MonoBehaviour
{
    public Enemy enemy;
    public bool disableAfterTrigger;

    public void OnTriggerEnter(Collider coll)
    {
        if (enemy != null && coll.CompareTag("Player"))
        {
            enemy.Aggro();
            if(disableAfterTrigger)
                this.gameObject.SetActive(false);
        }
    }
}
