/*
 * In Start, subscribes to the AIState on this object. Entering the state makes the child animator
 * always animate, and breaking the state sets it to cull completely.
 */
using UnityEngine;
using UnityEngine.Animations;

public class SetAnimationCullingOnEntry : MonoBehaviour
{
    
    public void Start()
    {
        AIState state = GetComponent<AIState>();
        state.OnStateEntered += () =>
        {
            GetComponentInChildren<Animator>().cullingMode = AnimatorCullingMode.AlwaysAnimate;
        };

        state.onBreak += () =>
        {
            GetComponentInChildren<Animator>().cullingMode = AnimatorCullingMode.CullCompletely;
        };
    }

    public void Update()
    {
        
    }

}
