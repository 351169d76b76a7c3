using UnityEngine;

// Particle effects spawned by name: the prefab of that name from Resources, under the parent; ReturnExistingParticle takes them off again
public static class ParticlePool
{
    public static GameObject InstantiateParticle(string particleName, Vector3 position, Quaternion rotation, Transform parent)
    {
        GameObject prefab = Resources.Load<GameObject>(particleName);
        if (prefab == null)
            return null;
        GameObject particle = Object.Instantiate(prefab, position, rotation, parent);
        particle.name = particleName;
        return particle;
    }
}
