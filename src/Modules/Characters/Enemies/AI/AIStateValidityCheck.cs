/*
 * A base validity check whose default requirement passes; OnEnable binds it to the AIState on the
 * same GameObject.
 */
using UnityEngine;

public class AIStateValidityCheck : MonoBehaviour
{
    public AIState state;

    public virtual bool MeetsRequirement()
    {
        return true;
    }

    public void OnEnable()
    {
        state = gameObject.GetComponent<AIState>();
    }
}
