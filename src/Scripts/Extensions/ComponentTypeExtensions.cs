using System.Collections;
using UnityEngine;
using UnityEngine.UI;

// Helpers on the engine's rendering, UI and physics components.
public static class RenderingExtensions
{
    // Spawns a copy of the effect at the position with the given rotation (Euler angles) and plays it.
    public static ParticleSystem Spawn(this ParticleSystem prefab, Vector3 position, Vector3 eulerAngles, Transform parent = null)
    {
        ParticleSystem particles = Object.Instantiate(prefab, position, Quaternion.Euler(eulerAngles), parent);
        particles.Play();
        return particles;
    }

    // Spawns a copy of the effect on the attach point (as its child) and plays it.
    public static ParticleSystem Spawn(this ParticleSystem prefab, Transform attachPoint)
    {
        ParticleSystem particles = Object.Instantiate(prefab, attachPoint.position, attachPoint.rotation, attachPoint);
        particles.Play();
        return particles;
    }

    // The points of a cable hanging from start to end: a parabola sagging by sag times the span at its middle.
    // Points are in the line's space (world, or its transform's local space when useWorldSpace is off).
    public static Vector3[] PlotParabola(this LineRenderer line, Vector3 start, Vector3 end, int segments = 20, float sag = 0.25f)
    {
        segments = Mathf.Max(segments, 1);
        Vector3[] points = new Vector3[segments + 1];
        float drop = Vector3.Distance(start, end) * sag;
        for (int i = 0; i <= segments; i++)
        {
            float t = (float)i / segments;
            Vector3 point = Vector3.Lerp(start, end, t) + Vector3.down * (4f * drop * t * (1f - t));
            points[i] = line.useWorldSpace ? point : line.transform.InverseTransformPoint(point);
        }
        return points;
    }

    extension(MeshFilter meshFilter)
    {
        // The material of the renderer drawing this mesh.
        public Material material
        {
            get
            {
                MeshRenderer meshRenderer = meshFilter.GetComponent<MeshRenderer>();
                return meshRenderer != null ? meshRenderer.material : null;
            }
            set
            {
                meshFilter.gameObject.EnsureComponent<MeshRenderer>().material = value;
            }
        }
    }
}

public static class GraphicExtensions
{
    // Sets the colour to flash, then fades it to settle over the duration (unscaled time, so it runs in pauses).
    public static IEnumerator ColorFlashRoutine(this Graphic graphic, Color flash, Color settle, float duration)
    {
        for (float t = 0f; t < duration; t += Time.unscaledDeltaTime)
        {
            if (graphic == null)
                yield break;
            graphic.color = Color.Lerp(flash, settle, t / duration);
            yield return null;
        }
        if (graphic != null)
            graphic.color = settle;
    }

    // Hides the group: invisible and not taking input
    public static void SetHidden(this CanvasGroup group)
    {
        group.alpha = 0f;
        group.interactable = false;
        group.blocksRaycasts = false;
    }

    public static void SetRaw(this RawImage image, Texture texture)
    {
        image.texture = texture;
    }

    // The colour as the given colour space holds it.
    public static Color ConvertTo(this Color color, ColorSpace space)
    {
        return space == ColorSpace.Linear ? color.linear : color.gamma;
    }

    // Pops the rect as its image turns from one sprite to the other: squashed, then back to full size over the duration.
    public static DG.Tweening.Tweener DOFlexibleSprint(this RectTransform rect, Sprite from, Sprite to, float duration)
    {
        rect.localScale = from == to ? Vector3.one : new Vector3(1.2f, 0.8f, 1f);
        return DG.Tweening.ShortcutExtensions.DOScale(rect, Vector3.one, duration);
    }
}

public static class PhysicsExtensions
{
    // Teleports the controller towards target, at most maxDistance, stopping clearance short of any collider in the way.
    public static void TeleportBasedOnTargetting(this CharacterController controller, Vector3 target, float maxDistance, float clearance)
    {
        Transform transform = controller.transform;
        Vector3 from = transform.position;
        Vector3 offset = target - from;
        float distance = Mathf.Min(offset.magnitude, maxDistance);
        if (distance <= 0f)
            return;
        Vector3 direction = offset.normalized;
        Vector3 origin = transform.TransformPoint(controller.center);
        foreach (RaycastHit hit in Physics.RaycastAll(origin, direction, distance + clearance, Physics.DefaultRaycastLayers, QueryTriggerInteraction.Ignore))
        {
            if (hit.collider == null || hit.collider.transform.IsChildOf(transform))
                continue;
            distance = Mathf.Min(distance, Mathf.Max(0f, hit.distance - clearance));
        }
        bool wasEnabled = controller.enabled;
        controller.enabled = false;
        transform.position = from + direction * distance;
        controller.enabled = wasEnabled;
    }
}
