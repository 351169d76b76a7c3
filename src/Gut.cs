/*
 * Treats a set of rigid bodies as one: on start each gets a small explosion push from the world
 * origin and each material fades to its matching colour after a two-second delay. The force
 * methods apply a push to every body.
 */
using DG.Tweening;
using NaughtyAttributes;
using UnityEngine;

public class Gut : MonoBehaviour
{
    public Rigidbody[] rbs;
    public SkinnedMeshRenderer mr;
    public Color[] colors;
    // Start is called before the first frame update
    public void Start()
    {
        
        foreach (Rigidbody rb in rbs)
        {
            rb.AddExplosionForce(5, Vector3.zero, 1000);
        }
        for(int i = 0; i < mr.materials.Length; i++)
        {
            // colors needs an entry for each material, matched by index.
            mr.materials[i].DOColor(colors[i], 2).SetDelay(2);
        }
    }

    public void AddForce(Vector3 force)
    {
        foreach (Rigidbody rb in rbs)
        {
            rb.AddForce(force,ForceMode.Impulse);
        }
    }
    public void AddExplosionForce(float force, Vector3 position, float radius)
    {
        foreach (Rigidbody rb in rbs)
        {
            rb.AddExplosionForce(force, position, radius);
        }
    }
    [Button]
    public void SetRigidbodies()
    {
        // Fills rbs from the direct children by index; a child without a Rigidbody leaves null in
        // its slot.
        rbs = new Rigidbody[transform.childCount];
        for (int i = 0; i < rbs.Length; i++)
        {
            rbs[i] = transform.GetChild(i).GetComponent<Rigidbody>();
        }
    }
}
