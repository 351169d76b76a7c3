using UnityEngine;

public static class AIStateManager
{
    // Where target will be once something leaving from at speed gets there, given the player keeps moving as now
    public static Vector3 MindPlayerVelocity(Vector3 target, Vector3 from, float speed)
    {
        Rigidbody rb = Player.instance.rb;
        return rb == null ? target : target + rb.velocity * (Vector3.Distance(from, target) / speed);
    }
}
