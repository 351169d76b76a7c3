/*
 * Keeps particle and color settings behind a static instance set on wake; ColorParticles tints
 * every particle system under an object.
 */
using UnityEngine;

public class GameParticles : MonoBehaviour
{
    public static GameParticles instance;

    public GameObject laserParticles;
    public Gradient textColor;
    public Color tangerineSparkle;

    public void Awake()
    {
        instance = this;
    }

    public static void ColorParticles(GameObject particles, Color color)
    {
        foreach (ParticleSystem ps in particles.GetComponentsInChildren<ParticleSystem>())
        {
            // Setting the copied module still changes the system.
            ParticleSystem.MainModule main = ps.main;
            main.startColor = color;
        }
    }
}
