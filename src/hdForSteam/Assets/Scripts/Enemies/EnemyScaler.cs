/*
 * Holds per-instance multipliers and override switches for one Enemy, and resizes the object and
 * the enemy's reference points by sizeScale. UpdateScale multiplies the local scale, then moves
 * each marker transform away from the rigidbody's local position by the same factor. The
 * selected-gizmo hook calls UpdateScale whenever sizeScale changes. OnValidate points the enemy
 * back at this component. The other multipliers and overrides are only stored here.
 */
using UnityEngine;
using NaughtyAttributes;
using DamageNumbersPro;

public class EnemyScaler : MonoBehaviour
{
    public Enemy enemy;
    public bool setTransformAutomatically;

    public float sizeScale;
    public bool maintainOriginalLungeSize;

    public float healthScale;

    public float damageScale;


    public float knockbackScale;
    public bool scaleLedgeAvoidanceDistance;
    public bool scaleLedgeAvoidanceHeight;

    public bool overrideWeight;

    [ShowIf("overrideWeight")]
    public Character.CHARACTERWEIGHT weight;

    public bool overrideMicroplastics;

    [ShowIf("overrideMicroplastics")]
    public int microplasticsOverrideValue;

    [HideIf("scalePoise")]
    public bool overridePoise;

    [ShowIf("overridePoise")]
    public float poiseOverrideValue;

    [HideIf("overridePoise")]
    public bool scalePoise;

    [ShowIf("scalePoise")]
    public float poiseScaleValue;

    public bool overrideAggroRadius;

    [ShowIf("overrideAggroRadius")]
    public float aggroRadiusOverrideValue;

    public bool randomRange;
    [ShowIf("randomRange")]
    public Vector2 scaleMinMax;

    /// <summary>
    /// Holds the last sizeScale the gizmo hook applied. It is serialized but hidden from the
    /// inspector.
    /// </summary>
    [SerializeField, HideInInspector]
    private float gizmoAppliedScale;

    public void Awake()
    {
    }

    public void Start()
    {
        // With no enemy assigned, Start does nothing.
        if (enemy == null) return;
        Destroy(enemy.animator.GetComponent<SphereCollider>());
    }

    [Button]
    public void RandomizeScale()
    {
        // Picks a size within scaleMinMax but doesn't apply it; the gizmo check or UpdateScale has
        // to run afterwards.
        sizeScale = UnityEngine.Random.Range(scaleMinMax.x, scaleMinMax.y);
    }

    public void OnDrawGizmosSelected()
    {
        // Applying only when the value changes stops repeated gizmo draws of a selected object
        // from scaling it again each time.
        if (gizmoAppliedScale == sizeScale) return;
        gizmoAppliedScale = sizeScale;
        UpdateScale();
    }

    [Button]
    public void UpdateScale()
    {
        if (setTransformAutomatically)
        {
            // Multiplies the current scale instead of setting it, so calls compound: scale 1 with
            // sizeScale 1.5 becomes 1.5, and a second call makes it 2.25.
            this.transform.localScale = new Vector3(this.transform.localScale.x * sizeScale,
                this.transform.localScale.y * sizeScale,
               this.transform.localScale.z * sizeScale);
            // With no enemy assigned, only the transform is scaled.
            if (enemy == null) return;
            // Each marker keeps its direction from the rigidbody's local position while its offset
            // is multiplied. An offset of (0,1,0) with sizeScale 2 becomes (0,2,0).
            Vector3 diff = enemy.damageThresholdTransform.transform.localPosition - enemy.rb.transform.localPosition;
            enemy.damageThresholdTransform.transform.localPosition = enemy.rb.transform.localPosition + diff * sizeScale;

            diff = enemy.weakspotTransform.transform.localPosition - enemy.rb.transform.localPosition;
            enemy.weakspotTransform.transform.localPosition = enemy.rb.transform.localPosition + diff * sizeScale;


            diff = enemy.aggroEyeTransform.transform.localPosition - enemy.rb.transform.localPosition;
            enemy.aggroEyeTransform.transform.localPosition = enemy.rb.transform.localPosition + diff * sizeScale;

            diff = enemy.focusTransform.transform.localPosition - enemy.rb.transform.localPosition;
            enemy.focusTransform.transform.localPosition = enemy.rb.transform.localPosition + diff * sizeScale;
            
            diff = enemy.attackTransform.transform.localPosition - enemy.rb.transform.localPosition;
            enemy.attackTransform.transform.localPosition = enemy.rb.transform.localPosition + diff * sizeScale;
        }
    }

    public void OnValidate()
    {
        // Runs whenever inspector values change, keeping the enemy's enemyScaler reference pointed
        // at this component.
        if (enemy != null) enemy.enemyScaler = this;
    }

}
