using System.Collections;
using UnityEngine;

// A pooled effect that puts itself away after a while: deactivated, it goes back to its pool.
public class IDespawnable : MonoBehaviour
{
    public float despawnTime = 2f;

    public void SetupDespawnTimer()
    {
        StartCoroutine(DespawnRoutine());
    }

    IEnumerator DespawnRoutine()
    {
        yield return new WaitForSeconds(despawnTime);
        gameObject.SetActive(false);
    }
}
