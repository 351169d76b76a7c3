using FMODUnity;
using NaughtyAttributes;
using UnityEngine;
using Object = UnityEngine.Object;

public class Pufferfish : Crab
{
    public Transform tetherStart, tetherEnd, weightTransform;

    public ProceduralLeg leg;

    [HideInInspector]
    public bool inflated = false;
    
    public bool fixedUpdatePassed;

    public override void Start()
    {
        base.Start();

        if (Application.isEditor)
        {
            Deflate();
            StopAllCoroutines();
        }
    }
    
    public void MegaInflate()
    {
        Inflate();
        if(Application.isEditor)
            transform.localScale *= 2f;
        else
            LeanTween.value(transform.localScale.x, 2f, 0.3f).setOnUpdate((float t) =>
            {
                transform.localScale = Vector3.one * t;
            }).setEaseOutSine();
    }

    [Button]
    public void Inflate()
    {
        if (!inflated)
        {
            animator.SetTrigger("Alert");
            AudioManager.Play("Pufferfish_PuffUp", gameObject);
            inflated = true;
            StopAllCoroutines();
            StartCoroutine(blinkColorCoroutine(Color.red, 2f, music));
        }
    }

    [Button]
    public void Deflate()
    {
        if(inflated)
            animator.SetTrigger("EndAlert");
        inflated = false;
    }

    public override float spearYankDistance => (inflated ? 15 : 20);

    public override void PhysicsUpdate()
    {
        base.PhysicsUpdate();

        if (!Application.isEditor && !fixedUpdatePassed)
        {
            fixedUpdatePassed = true;
            Deflate();
        }

        if (inflated)
            stinger.SetActive(true);
    }

    public override void GetDowned()
    {
        base.GetDowned();
        animator.SetBool("Downed", true);
        Deflate();
    }
}
