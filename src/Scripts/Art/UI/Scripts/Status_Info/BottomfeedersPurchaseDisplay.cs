using UnityEngine;

// The bar's shelf showing what was bought from the Bottom Feeders; a purchase plays its animation
public class BottomfeedersPurchaseDisplay : MonoBehaviour
{
    public Animator animator;

    public void UpdateItem()
    {
        animator.SetTrigger("purchase");
    }
}
