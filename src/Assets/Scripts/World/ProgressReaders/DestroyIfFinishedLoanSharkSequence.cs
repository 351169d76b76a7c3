/*
 * Each time the component is enabled, starts a coroutine that checks every frame until
 * FirstLoanShark is assigned, then calls EnableLoanShark.
 */
using System.Collections;
using UnityEngine;

public class DestroyIfFinishedLoanSharkSequence : MonoBehaviour
{
    public GameObject FirstLoanShark;
    
    public void OnEnable()
    {
        StartCoroutine(SpawnLoanShark());
    }

    public IEnumerator SpawnLoanShark()
    {
        yield return new WaitUntil(() => FirstLoanShark != null);
        
        EnableLoanShark();
        
        yield break;
    }

    public void EnableLoanShark()
    {
    }
}
