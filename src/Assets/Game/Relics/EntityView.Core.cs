/*
 * Runs an entity's look. It finds the Entity above it and the Animator below it on first read and
 * caches both, and it keeps an emission flash that fades back to the starting color. It also
 * shows, hides or fades in the renderers. Awake makes the property block and fills the renderer
 * list, so it must run before the first ManagedUpdate. Flash only sets the values and marks the
 * view dirty, and ManagedUpdate does the fading and writes to the renderers.
 */
using System.Collections;
using UnityEngine;

public partial class EntityView : MonoBehaviour
{
    public Transform targetableHitboxRoot;

    /// <summary>
    /// The search runs once, on first read. The flag also caches a null result, so a view with no
    /// Entity above it doesn't search again.
    /// </summary>
    public Entity entity
    {
        get
        {
            if (!hasTriedGetEntity)
            {
                entityCache = GetComponentInParent<Entity>();
                hasTriedGetEntity = true;
            }
            return entityCache;
        }
    }

    /// <summary>
    /// The search runs once, for the first Animator among the children, and _hasAnim records
    /// whether one was found.
    /// </summary>
    public Animator anim
    {
        get
        {
            if (!hasTriedGetAnim)
            {
                animatorCache = GetComponentInChildren<Animator>();
                _hasAnim = animatorCache != null;
                hasTriedGetAnim = true;
            }
            return animatorCache;
        }
    }

    public virtual void Awake()
    {
        _mpb = new MaterialPropertyBlock();
        // Renderers set in the inspector are kept; a null or empty list is filled from the
        // children.
        if (renderers == null || renderers.Length == 0)
            renderers = GetComponentsInChildren<Renderer>();
        if (targetableHitboxRoot == null)
            targetableHitboxRoot = transform;
        entityVisible = true;
    }

    public virtual void Start()
    {
    }

    public void Update()
    {
        ManagedUpdate();
    }

    public virtual void ManagedUpdate()
    {
        if (flashIntensity > 0.0f)
        {
            // Intensity falls linearly from maxFlashIntensity to zero over flashIntensityDecayTime
            // seconds: with a max of 1 and a decay of 0.2, 0.1 s leaves 0.5. A decay time of zero
            // or less ends the flash at once.
            flashIntensity = flashIntensityDecayTime > 0.0f ? Mathf.Max(0.0f, flashIntensity - Time.deltaTime * maxFlashIntensity / flashIntensityDecayTime) : 0.0f;
            isDirty = true;
        }

        // The block is written only on frames when something changed. This includes the frame the
        // flash reaches zero, whose lerp sets the color back to startingEmissionColor.
        if (isDirty && _mpb != null)
        {
            _mpb.SetColor(emissionColor, Color.Lerp(startingEmissionColor, flashColor, flashIntensity / maxFlashIntensity));
            foreach (Renderer r in renderers)
                if (r != null)
                    r.SetPropertyBlock(_mpb);
            isDirty = false;
        }
    }

    public void SetFlash(float decayTime)
    {
        Flash(Color.white, decayTime);
    }

    public void Flash(Color color, float decayTime)
    {
        flashColor = color;
        flashIntensity = maxFlashIntensity;
        flashIntensityDecayTime = decayTime;
        isDirty = true;
    }

    public void OnParryPlayerEffect()
    {
        Flash(Color.yellow, 0.2f);
    }

    public bool isVisible
    {
        get
        {
            foreach (Renderer r in renderers)
                if (r != null && r.isVisible)
                    return true;
            return false;
        }
    }

    public void SetVisible(bool visible)
    {
        entityVisible = visible;
        foreach (Renderer r in renderers)
            if (r != null)
                r.enabled = visible;
    }

    // Shows the entity again, its renderers fading in from clear
    public void IntroFadeIn(float time = 0.5f)
    {
        // SetVisible runs first, so the renderers are enabled before they fade in from alpha 0 to
        // their saved color over time seconds.
        SetVisible(true);
        foreach (Renderer r in renderers)
        {
            if (r == null) continue;
            Color c = r.material.color;
            r.material.color = new Color(c.r, c.g, c.b, 0f);
            DG.Tweening.ShortcutExtensionsRendering.DOColor(r.material, c, time);
        }
    }

    public virtual void PlayFootstep()
    {
    }

    public virtual void AnimationTrigger(int index)
    {
        if (entity != null)
            entity.AnimationTrigger(index);
    }

    public virtual IEnumerator DieRoutine()
    {
        // The override object is switched on first, and the renderers are hidden one frame later.
        if (deathBehaviorOverride != null)
            deathBehaviorOverride.gameObject.SetActive(true);
        yield return null;
        SetVisible(false);
    }
}
