/*
 * Each physics step adds a steady pull to the player's rigidbody.
 */
using UnityEngine;

// Pulls the player towards itself while attractive.
public class PlayerAttractor : MonoBehaviour
{
    public bool attractive = true;
    public float strength = 10f;

    public void FixedUpdate()
    {
        if (attractive && Player.instance != null && Player.instance.rb != null)
        {
            // The direction is normalized, so the pull is the same at any distance, and
            // Acceleration mode ignores the player's mass.
            Player.instance.rb.AddForce((transform.position - Player.position).normalized * strength, ForceMode.Acceleration);
        }
    }
}
