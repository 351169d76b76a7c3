using NaughtyAttributes;
using UnityEngine;

// this script dictates the behavior of an enemy focus target that defers to another enemy, mostly for use in multi-stage boss fights
public class ExtraFocusTarget : Enemy
{
	// the parent enemy that this class controls the health bar of etc.
	[Required]
	[SerializeField]
	public Enemy parentEnemy;

    public override float health { get { return parentEnemy.health; } }
    public override bool canBeDamaged { get { if (base.canBeDamaged == false) return false; else return parentEnemy.canBeDamaged; } }

	public override void OnEnable()
	{
		if (parentEnemy != null) {

			

			parentEnemy.hp.OnDeathWithHit += CheckEntityDied;
		}
	}

    public override void OnDisable()
	{
		if (parentEnemy != null) {

			
			parentEnemy.hp.OnDeathWithHit -= CheckEntityDied;
		}
	}

    // spawn the enemy's hp bar
    public override void SpawnEnemyHealthBar()
    {
        if (healthBarPrefab == null) return;
        GameObject g = Instantiate(healthBarPrefab);
        g.transform.SetParent(WorldspaceUIManager.instance.transform);
        enemyHealthBar = g.GetComponent<HealthBarUI>();
        enemyHealthBar.Initialize(parentEnemy);
    }
    public void CheckEntityDied(HitEvent e)
	{
		if (FXManager.instance != null) GameManager.instance.fxManager.FXLarge(transform.position, 3f);

		if (enemyHealthBar != null && !isPhase2Start) Destroy(enemyHealthBar.gameObject);
		if (parentEnemy != null)
		{
			AudioManager.PlayOneShot(FMODEvents.instance.extraFocusTargetDeath, this.gameObject);
			foreach (var hitbox in parentEnemy.hitboxDict)
			{
				foreach (var collider in hitbox.Value.colliders)
				{
					Destroy(collider.gameObject);
				}
			}
		}

		// call OnDeath here
		parentEnemy.Die(e);
		parentEnemy.focusable = false;
		parentEnemy.focusTarget.enabled = false;
	}

    public override void AddCollidersToDictionary()
    {
        // do nothing here
    }
    public override void PhysicsUpdate()
    {
       
    }
}
