using UnityEngine;
using TheWaterfleas;
using Dreamteck;
using Dreamteck.Splines;

public class FishFollow : MonoBehaviour {

    // Start is called before the first frame update
    public void Start()
    {
        
    }

    // Update is called once per frame
    public void Update()
    {
        // Snaps to the player's center every frame, with no smoothing or offset.
        this.transform.position = Player.instance.Center;
    }
}
