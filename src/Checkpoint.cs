using UnityEngine;

// A place the demo puts the player back at
public class Checkpoint : MonoBehaviour
{
    public void SetPlayerToCheckpoint()
    {
        Player.instance.transform.SetPositionAndRotation(transform.position, transform.rotation);
    }
}
