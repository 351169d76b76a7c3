/*
 * A projectile that, on its first contact with anything other than a child of a BobbitTrap, spawns
 * and activates a trap at its own pose, hands the trap its owner and destroys itself.
 */
using DG.Tweening;
using UnityEngine;

public class BobbitTrapProjectile : ProjectileEntity
{
    public RaycastHit hit;
    public BobbitTrap trapPrefab;
    public Vector3 startingAngle;
    [HideInInspector] public BobbitTrap.AIData _aiState = new BobbitTrap.AIData();
    private bool _trapSpawned;

    public void OnCollisionStay(Collision collision)
    {
        // Contacts under an existing trap are skipped, and _trapSpawned blocks a second spawn
        // while the contact lasts, because Destroy only takes effect at the end of the frame.
        if (!_trapSpawned && (collision.transform.parent == null || collision.transform.parent.GetComponent<BobbitTrap>() == null))
        {
            SpawnBobbitTrap();
        }
    }

    public void SpawnBobbitTrap()
    {
        _trapSpawned = true;
        BobbitTrap trap = Instantiate(trapPrefab, transform.position, transform.rotation);
        trap.gameObject.SetActive(true);
        // The owner must be copied before Activate, since the trap reads its team through this
        // target.
        trap._aiState.target = _aiState.target;
        trap.Activate();

        Despawn();
    }

    public void Despawn()
    {
        Destroy(gameObject);
    }
}
