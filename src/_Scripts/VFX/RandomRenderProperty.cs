/*
 * Each time it is enabled, it caches the RenderProperties on this object and picks randomValue
 * between range.x and range.y (2 to 5 by default).
 */
using UnityEngine;
[ExecuteInEditMode]

public class RandomRenderProperty : MonoBehaviour
{
    public RenderProperties rp;
    public float randomValue;
    public Vector2 range = new Vector2(2, 5);

    public void OnEnable()
    {
        rp = GetComponent<RenderProperties>();

        randomValue = Random.Range(range.x, range.y);
    }
}
