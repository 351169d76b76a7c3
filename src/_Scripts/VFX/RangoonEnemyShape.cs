/*
 * When enabled with hidingOnStart set, it sets the animator's "hide" bool and can also set the
 * Enemy's preventAggro. Neither value is cleared in this class.
 */
using UnityEngine;
public class RangoonEnemyShape : MonoBehaviour
{
    public bool hidingOnStart;
    public Animator anim;
    public bool preventAggroUntilManuallyUnhidden;
    public void OnEnable()
    {
        anim = GetComponent<Animator>();
        if (hidingOnStart)
        {
            anim.SetBool("hide", true);
            if (preventAggroUntilManuallyUnhidden)
            {
                gameObject.GetComponent<Enemy>().preventAggro = true;
            }
        }
    }

}
