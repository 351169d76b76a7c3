using System.Collections.Generic;
using UnityEngine;

// A place in a domain where something is put out when a domain shell activates (see MoonSnailShell_Domain)
public class DomainSpawn : MonoBehaviour
{
    public enum SpawnDomain { Cloud }

    public static List<DomainSpawn> spawns = new List<DomainSpawn>();
    public SpawnDomain domain;
    public GameObject prefab;

    public void OnEnable()
    {
        spawns.Add(this);
    }

    public void OnDisable()
    {
        spawns.Remove(this);
    }

    public static DomainSpawn GetDomainSpawnAt(SpawnDomain domain)
    {
        return spawns.Find(s => s.domain == domain);
    }

    // Puts the prefab out here, facing the shell that spawned it
    public void Spawn(MoonSnailShell shell)
    {
        Instantiate(prefab, transform.position, transform.rotation).transform.LookAt(shell.transform);
    }
}
