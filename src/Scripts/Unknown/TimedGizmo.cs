/*
 * Stores one sphere or cube gizmo to be drawn until a deadline. The constructor turns a duration
 * into an absolute end time.
 */
using UnityEngine;

[System.Serializable] 
public class TimedGizmo
{
    public enum Shape { Sphere, Cube }

    public Shape shape { get; set; }
    public float radius { get; set; }
    public Vector3 position { get; set; }
    public Color color { get; set; }
    public float endTime { get; set; }

    public TimedGizmo(Shape shape, Vector3 position, float radius, Color color, float time)
    {
        this.shape = shape;
        this.position = position;
        this.radius = radius;
        this.color = color;
        // For example, created at Time.time 10 with time 2, the end time is 12.
        endTime = Time.time + time;
    }
}
