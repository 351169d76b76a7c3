/*
 * Runs a puffer crab whose inflated flag drives its alert animation, a red flash, an active
 * stinger and a shorter spear-yank distance. In the editor, Start deflates it and stops its
 * coroutines; in builds, the first physics update deflates it once.
 */
using FMODUnity;
using NaughtyAttributes;
using UnityEngine;
using Object = UnityEngine.Object;

public class Pufferfish : Crab
{
    public Transform tetherStart, tetherEnd, weightTransform;

    public ProceduralLeg leg;

    public GameObject stinger;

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
    
    /// <summary>
    /// Inflates the crab, then reaches scale 2: in the editor the current scale is simply doubled,
    /// and in builds the x scale is eased to 2 over 0.3 s and written to all three axes.
    /// </summary>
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
        // Repeated calls while already inflated do nothing; inflating stops running coroutines.
        if (!inflated)
        {
            view.anim.SetTrigger("Alert");
            AudioManager.PlayOneShot("Pufferfish_PuffUp", gameObject);
            inflated = true;
            StopAllCoroutines();
            view.Flash(Color.red, 2f);
        }
    }

    [Button]
    public void Deflate()
    {
        if(inflated)
            view.anim.SetTrigger("EndAlert");
        inflated = false;
    }

    /// <summary>
    /// The yank distance is 15 while inflated and 20 otherwise.
    /// </summary>
    public override float spearYankDistance => (inflated ? 15 : 20);

    public override void PhysicsUpdate()
    {
        base.PhysicsUpdate();

        if (!Application.isEditor && !fixedUpdatePassed)
        {
            fixedUpdatePassed = true;
            Deflate();
        }

        // Nothing in this class turns the stinger back off.
        if (inflated)
            stinger.SetActive(true);
    }

    public override void GetDowned()
    {
        base.GetDowned();
        view.anim.SetBool("Downed", true);
        Deflate();
    }
}
