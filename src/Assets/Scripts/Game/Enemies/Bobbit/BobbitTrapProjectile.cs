using DG.Tweening;
using UnityEngine;

public class BobbitTrapProjectile : ProjectileEntity
{
    public RaycastHit hit;
    public BobbitTrap trapPrefab;
    public Vector3 startingAngle;
    [HideInInspector] public BobbitTrap.AIData _aiState = new BobbitTrap.AIData();

    public void OnCollisionStay(Collision collision)
    {
        if (collision.transform.parent == null || collision.transform.parent.GetComponent<BobbitTrap>() == null)
        {
            SpawnBobbitTrap();
        }
    }

    public void SpawnBobbitTrap()
    {
        BobbitTrap trap = Instantiate(trapPrefab, transform.position, transform.rotation);
        trap.gameObject.SetActive(true);
        trap._aiState.target = _aiState.target;
        trap.Activate();

        Despawn();
    }

    public void Despawn()
    {
        Destroy(gameObject);
    }
}
