using System.Collections;
using Cinemachine;
using DG.Tweening;
using static Settings;
using UnityEngine;

public class PillProjectileEntity : ProjectileEntity
{
    public Explosion[] pillExplosion;
    public float initialWaitTime = 3.0f;
    [HideInInspector] public int randomColor;
    public Material[] mats;
    public MeshRenderer mr;
    public bool stopped;

    public override void Start()
    {
    }

    public override void FixedUpdate()
    {

    }

    public IEnumerator ExplodeRoutine()
    {
        yield break;
    }

    public void Tick()
    {
    }

    public override void Explode()
    {
    }

    public override void OnCollisionEnter(Collision coll)
    {
    }
}
