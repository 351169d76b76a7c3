using UnityEngine;

public class AIStateHelper : MonoBehaviour
{
    public Character character;
    public AIState state;

    public virtual void OnEnable()
    {
        if (state == null)
            state = GetComponent<AIState>();

        if (state != null)
        {
            state.onEntered += OnStateEntered;
        }
    }

    public virtual void OnDisable()
    {
        if (state != null)
        {
            state.onEntered -= OnStateEntered;
        }
    }

    public virtual void OnStateEntered()
    {
    }
}
