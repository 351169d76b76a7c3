/*
 * While enabled, points a compass icon at this object and passes it this object's sprite and
 * distance limit. On disable it clears the icon's target, so the icon dims.
 */
using UnityEngine;

public class CompassTarget : MonoBehaviour
{
    public Sprite sprite;
    public float maxDistance;
    public CompassIcon compassIcon;

    public void OnEnable()
    {
        if(compassIcon != null)
        {
            compassIcon.icon.sprite = sprite;

            compassIcon.target = gameObject;
            compassIcon.maxTargetDistance = maxDistance;
        }
    }
    public void OnDisable()
    {
        if(compassIcon != null)
        {
            compassIcon.target = null;
        }
    }
}
