/*
 * Enemy-team knot that adds itself to the scene's Consortium on Start; the Consortium is found
 * lazily and cached in _c. It can be interacted with and speared only when the base allows, the
 * Consortium is in phase two, TalkedToConsortium is recorded for choice, and the player is
 * climbing. It can be culled only after the Consortium's health reaches 0 in phase two. Focus
 * needs both conditions. Enemy-team hits are ignored unless damageableByEnemy is set.
 */
using NaughtyAttributes;
using UnityEngine;

public class ConsortiumKnot : Enemy
{
    public bool showHealthBar;
    public bool showHitEffects;
    public bool damageableByEnemy;
    public bool requireLOS;

    public Consortium _c;
    public Consortium consortium
    {
        get
        {
            // A destroyed Consortium compares equal to null under Unity's rules, so the lookup
            // runs again. With none in the scene, every access searches.
            if(_c == null)
            {
                _c = FindObjectOfType<Consortium>();
            }
            return _c;
        }
    }

    public ProgressReaderBase.ChoiceEnum choice;

    public override TEAM team
    {
        get
        {
            return TEAM.Enemy;
        }
    }

    public override void Awake()
    {
        base.Awake();
    }

    public override void Start()
    {
        base.Start();
        if (consortium != null) consortium.knots.Add(this);
    }
    public override bool canBeFocused
    {
        get
        {
            return base.canBeFocused && canBeCulled && interactable;
        }
    }

    public override void PlayEnemyDeathSound()
    {
        
    }

    public override bool ProcessHitEvent(HitEvent e)
    {
        // Returning false reports no hit. A hit with no source falls through to the base.
        if(!damageableByEnemy && e.source && e.source.team == TEAM.Enemy) return false;

        bool wasHit = base.ProcessHitEvent(e);

        return wasHit;
    }

    public override bool interactable
    {
        get
        {
            return base.interactable && consortium != null && consortium.isInPhaseTwo && ProgressReader.instance.GetProgress("TalkedToConsortium", choice) && Player.instance != null && Player.instance.climbing;
        }
    }

    public override bool canBeCulled
    {
        get
        {
            // With requireLOS off this part passes. With it on, the knot must be focusable by the
            // base and either locked on or rendered.
            bool fc = !requireLOS || (base.canBeFocused && (isLockedTarget || enemyRenderer.isVisible));
            
            return fc && consortium != null && consortium.isInPhaseTwo && consortium.health <= 0f;
        }
    }

    public override void OnSetHealth(float health)
    {
        // Without showHealthBar, health changes never reach the base, so no bar update happens.
        if(showHealthBar)
        {
            base.OnSetHealth(health);
            return;
        }
    }

    public override bool currentlySpearable
	{
		get
		{
			return interactable;
		}
	}
}
