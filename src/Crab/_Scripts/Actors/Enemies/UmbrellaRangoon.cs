/*
 * An umbrella crab whose shield turns hits aside: while defence is set, hits are marked blocked,
 * play the block effect and are rejected. RaiseShield and LowerShield set the blocking flag. When
 * Fran is in the scene, they also add or remove the player's slide effect.
 */
using System.Runtime.CompilerServices;
using UnityEngine;
using NaughtyAttributes;
public class UmbrellaRangoon : Crab
{
    public bool _blocking;
    public bool defence;
    public GameObject reactorObject;
    public float nearPlayerRange = 6f;

    public bool nearPlayer
    {
        get
        {
            return Player.instance != null && Vector3.Distance(transform.position, Player.instance.transform.position) <= nearPlayerRange;
        }
    }

    // The umbrella's animator state
    public bool block
    {
        get
        {
            return view && view.anim && view.anim.GetBool("Block");
        }
        set
        { if (view && view.anim) view.anim.SetBool("Block", value); }
    }

    public bool blocking
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return _blocking;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        _blocking = value;
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void UpdateView()
    {
    	// Each view update copies the blocking flag into the animator's Block bool and into
    	// defence, replacing any angle-based value set by UpdateBlocking.
    	block = _blocking;
        defence = _blocking;
        base.UpdateView();
    }

    public override bool ProcessHitEvent(HitEvent e)
    {
      if (!defence) return base.ProcessHitEvent(e);
      e.blocked = true;
      PlayBlockEffect(e);
      return false;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RaiseShield()
    {
    	blocking = true;

	    Crab fran = RaccoonCrab.GetFranInScene();
	    if (fran != null)
	    {
		    Player p = Player.instance;
		    p.ReceiveStatusEffect("slide");
	    }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void LowerShield()
    {
    	blocking = false;

	    Crab fran = RaccoonCrab.GetFranInScene();
	    if (fran != null)
	    {
		    Player p = Player.instance;
		    p.RemoveStatusEffect("slide");
	    }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void UpdateBlocking()
    {
    	bool blocked = nearPlayer && Player.instance != null && Player.instance.attacking;
		Vector3 relative = Player.instance != null ? transform.InverseTransformPoint(Player.instance.transform.position) : Vector3.zero;

    	// The angle limit depends on the player's local height: below -0.5 allows 80 degrees,
    	// above 0.5 allows 30, and anything between allows 20.
    	float angle = relative.y < -0.5f ? 80 : 20;
		angle = relative.y > 0.5f ? 30 : angle;

    	// Example: an attacking player 4 units away and 1 unit below is blocked if they are within
    	// 80 degrees of the reactor's up axis.
    	defence = (blocked && Vector3.Angle(reactorObject.transform.up, Player.instance.transform.position - transform.position) <= angle) || blocking;
    }
}
