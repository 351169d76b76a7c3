using NaughtyAttributes;
using UnityEngine;

// this script dictates the behavior of an enemy focus target that defers to another enemy, mostly for use in multi-stage boss fights
public class ExtraFocusTarget : Enemy
{
	// the parent enemy that this class controls the health bar of etc.
	[Required]
	[SerializeField]
	public Enemy parentEnemy;
	// This target's death starts the next phase: the health bar stays for it
	public bool isPhase2Start;

    /// <summary>
    /// Health is read from the parent, so anything showing this target's health shows the parent's.
    /// </summary>
    public override float health { get { return parentEnemy.health; } }
    /// <summary>
    /// Damageable only when both this target and its parent allow it.
    /// </summary>
    public override bool canBeDamaged { get { if (base.canBeDamaged == false) return false; else return parentEnemy.canBeDamaged; } }

	/// <summary>
	/// Listens for the parent's death. OnDisable removes the same listener, so repeated enable
	/// cycles do not stack calls.
	/// </summary>
	public override void OnEnable()
	{
		if (parentEnemy != null) {

			

			parentEnemy.onKillEntity.AddListener(CheckEntityDied);
		}
	}

    public override void OnDisable()
	{
		if (parentEnemy != null) {

			
			parentEnemy.onKillEntity.RemoveListener(CheckEntityDied);
		}
	}

    // spawn the enemy's hp bar
    public override void SpawnEnemyHealthBar()
    {
        if (GUIManager.instance.HUD.enemyHealthBarPrefab == null) return;
        GameObject g = Instantiate(GUIManager.instance.HUD.enemyHealthBarPrefab);
        g.transform.SetParent(GUIManager.instance.HUD.enemyHealthBarTF);
        ehb = g.GetComponent<EnemyHealthBar>();
        // The bar is bound to the parent enemy, not to this target.
        ehb.Initialize(parentEnemy);
    }
    /// <summary>
    /// Runs when the parent is killed. Phase 2 start targets keep the bar. For each collider on the
    /// parent's hitboxes, this destroys the whole GameObject carrying it, not just the collider.
    /// </summary>
    public void CheckEntityDied(HitEvent e)
	{
		if (ParticleManager.instance != null) ParticleManager.instance.FXLarge(transform.position, 3f);

		if (ehb != null && !isPhase2Start) Destroy(ehb.gameObject);
		if (parentEnemy != null)
		{
			AudioManager.PlayOneShot(FMODEvents.instance.extraFocusTargetDeath, this.gameObject);
			foreach (var hitbox in parentEnemy.hitboxes)
			{
				foreach (var collider in hitbox.GetComponents<Collider>())
				{
					Destroy(collider.gameObject);
				}
			}
		}

		// call OnDeath here
		parentEnemy.Die(e);
		parentEnemy.canBeTargetedWithSpear = false;
		parentEnemy._hasFocusTransform = false;
	}

    /// <summary>
    /// This target registers no colliders of its own.
    /// </summary>
    public override void AddCollidersToDictionary()
    {
        // do nothing here
    }
    public override void PhysicsUpdate()
    {
       
    }
}
