/*
 * Base for Voltai's states: the voltai property finds the Voltai component in a parent on first
 * use and caches it in _v.
 */
using System.Runtime.CompilerServices;
using UnityEngine;
using Dreamteck.Splines;
using MoreMountains.Feedbacks;
using Animancer;

public class VoltaiState : EnemyState
{
    public Voltai _v;
    public Voltai voltai
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            if(_v == null)
            {
                _v = GetComponentInParent<Voltai>();
            }
            return _v;
        }
    }
}
