using UnityEngine;

// An object whose children LightController turns off while the player is farther than cullDistance
public class DistanceCull : MonoBehaviour
{
    public float cullDistance = 100f;

    public void Awake()
    {
        LightController.CULLABLE_OBJECTS.Add(this);
    }

    public void RunCullDistance()
    {
        bool near = Vector3.Distance(transform.position, LightController.instance.followPlayer.position) <= cullDistance;
        foreach (Transform child in transform)
            child.gameObject.SetActive(near);
    }
}
