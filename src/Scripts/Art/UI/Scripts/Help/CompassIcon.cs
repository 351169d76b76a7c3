/*
 * Turns a compass marker toward a target object every frame after updates. It dims the marker to
 * half alpha when there is no target, and hides it fully when the target is the marker itself or
 * is beyond the distance limit from the player.
 */
using UnityEngine;
using UnityEngine.UI;

public class CompassIcon : MonoBehaviour
{
    public Image icon;
    public RectTransform iconTransform;

    public GameObject target;

    public float defaultIconDistance;
    public float maxTargetDistance;
    [HideInInspector]
    public float maxDistanceBeforeHiding;

    public bool targetActive => target != null;

    public void RemoveCompassIcon()
    {
        Destroy(gameObject);
    }

    public void LateUpdate()
    {
        // Sets the icon's z rotation to the opposite of this object's z angle, so the two cancel
        // and the sprite does not spin with the compass.
        iconTransform.localRotation = Quaternion.Euler(0f, 0f, -transform.localRotation.eulerAngles.z);

        if(!targetActive)
        {
            icon.color = new Color(1, 1, 1, 0.5f);
            return;
        }

        // A limit of zero or below turns the distance check off.
        if(target == gameObject || (maxTargetDistance > 0 && Vector3.Distance(Player.instance.transform.position, target.transform.position) > maxTargetDistance))
        {
            icon.color = new Color(1, 1, 1, 0);
            return;
        }

        icon.color = Color.white;
        transform.LookAt(target.transform);
    }
}
