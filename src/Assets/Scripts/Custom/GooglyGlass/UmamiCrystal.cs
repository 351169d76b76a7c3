/*
 * A currency crystal that shows a random mesh and spaces out zoops. The timestamp is static and
 * shared by all crystals, so after one starts, every other crystal waits 0.2 seconds.
 */
using DG.Tweening;
using UnityEngine;

public class UmamiCrystal: CurrencyCollectable
{
    public Mesh[] crystalMeshes;
    
    public MeshFilter mf;
    
    public static float blockZoopUntil = 0;

    public void Start()
    {
        mf.mesh = crystalMeshes[Random.Range(0, crystalMeshes.Length)];
    }
    public override bool canZoop => Time.time > blockZoopUntil;
    public override void StartZoop()
    {
        if (!canZoop) return;
        
        blockZoopUntil = Time.time + .2f;
        base.StartZoop();
    }
}
