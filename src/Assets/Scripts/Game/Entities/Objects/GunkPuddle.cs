/*
 * A spawned puddle that removes itself. OnEnable starts an optional despawn timer, and Die leaves
 * a detached particle burst, fades the first blend shape of every child skinned mesh from 1 to 0
 * over one second, and destroys the object when the fade ends. Start gathers bone children into
 * bones.
 */
using NaughtyAttributes;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public class GunkPuddle : MonoBehaviour
{
    public Animator anim;
    public SludgeTrigger sludgeTrigger;
    public float verticalOffset = 0;
    [InfoBox("If 0, despawn is turned off")]
    public float despawnTime;
    public List<GameObject> bones;
    public ParticleSystem gunkParticles;

    public bool dying = false;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnEnable()
    {
        dying = false;

        StartCoroutine(DestroyGunkPuddleAfterTimer());
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public IEnumerator DestroyGunkPuddleAfterTimer()
    {
        // A zero or negative despawnTime ends the coroutine here, so the puddle stays until Die is
        // called elsewhere.
        if (despawnTime <= 0) yield break;

        yield return new WaitForSeconds(despawnTime);

        Die();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Die()
    {
        if (dying) return;

        if (gunkParticles != null)
        {
            ParticleSystem newGunkParticles = Instantiate(gunkParticles, transform.position, Quaternion.identity);

            newGunkParticles.Play();
            // The particle copy has no parent, so it outlives the puddle and is destroyed on its
            // own after 5.25 seconds.
            Destroy(newGunkParticles.gameObject, 5.25f);
        }

        LeanTween.value(1, 0, 1.0f)
            .setOnUpdate((float newValue) =>
            {
                foreach(SkinnedMeshRenderer rend in GetComponentsInChildren<SkinnedMeshRenderer>())
                {
                    rend.SetBlendShapeWeight(0, newValue);
                }
            }).setOnComplete(() =>
            {
                dying = true;
                Destroy(gameObject);
            });
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Start()
    {
        if(this.bones == null)
            this.bones = new();
        for(int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);
            // Contains is case-sensitive, so only names with upper-case BONE count, and only
            // direct children are checked.
            if (child.name.Contains("BONE")) bones.Add(child.gameObject);
        }
    }
}
