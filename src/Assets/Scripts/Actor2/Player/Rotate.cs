/*
 * Spins the object each frame by degreesPerSecond scaled by frame time.
 */
using UnityEngine;

public class Rotate : MonoBehaviour {
    public Vector3 degreesPerSecond;

    public void Update() {
        transform.Rotate(degreesPerSecond * Time.deltaTime);
    }
}
