using System.Runtime.CompilerServices;
using UnityEngine;
using Animancer;
using MoreMountains.Tools;
using MoreMountains.Feedbacks;

public class TopodaKickSandState : MeleeAttackState
{

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void OnBreak()
    {
    }
}
