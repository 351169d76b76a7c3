/*
 * Animator.StringToHash gives each name the int id that Animator calls take, computed once when
 * the class is first used.
 */
using UnityEngine;

// Animator state and parameter hashes
public static class AnimParam
{
	/// <summary>
	/// These three hash full state paths under Base Layer; the rest hash bare parameter names.
	/// </summary>
	public static readonly int ROLAND_ROLL = Animator.StringToHash("Base Layer.Roll");
	public static readonly int ROLAND_ROLL_LOOP = Animator.StringToHash("Base Layer.RollLoop");
	public static readonly int ROLAND_ROLL_END = Animator.StringToHash("Base Layer.RollEnd");
	public static readonly int AnyStatePrevTrig = Animator.StringToHash("AnyStatePrev");
	public static readonly int HitWallTrig = Animator.StringToHash("HitWall");
	public static readonly int WalkingT = Animator.StringToHash("WalkingT");
	public static readonly int ATTACHED = Animator.StringToHash("Attached");
}
