/*
 * Sets each animator's Offset to a random value between 0 and 1.05, so copies animate out of step.
 */
using UnityEngine;

public class RandomCycleOffset : MonoBehaviour
{
    public Animator anim;
    
    public void Start()
    {
        anim.SetFloat("Offset", Random.Range(0f, 1.05f));
    }
}
