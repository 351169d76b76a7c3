/*
 * Hurtbox that always reports that it blocks attacks and carries a hitWeightToBreak value.
 */
using FMODUnity;
using UnityEngine;

public class ShieldBox : Hurtbox
{
	public HITWEIGHT hitWeightToBreak;

	public override bool blocksAttacks
	{
		get
		{
			return true;
		}
	}
}
