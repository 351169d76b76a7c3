/*
 * Settings describe what an indicator should show, and UpdateIndicator applies them. LateUpdate
 * then eases the indicator toward its target plus offset. Disabled or incomplete settings, or a
 * lost target, hide it and clear its target.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//A world-space prompt (e.g. "interact") that follows its target; pooled by the IndicatorManager, free while inactive
public class Indicator : MonoBehaviour
{
    public struct Settings
    {
        public bool enabled;
        public Transform target;
        public bool reset;
        public int iconIndex;
        public bool nonNull;
    }

    [Serializable]
    public class Tags
    {
        public HashSet<string> hashSet = new HashSet<string>();
    }

    public Tags tags = new Tags();
    public Transform target;
    public Vector3 offset = Vector3.up;
    public float followSpeed = 20.0f;
    //One child per icon; iconIndex past the end picks the last one
    public GameObject[] icons = new GameObject[0];
    public int iconIndex;

    public static void UpdateIndicator(Indicator indicator, Settings settings)
    {
        if (indicator == null) return;
        if (!settings.enabled || !settings.nonNull || settings.target == null)
        {
            indicator.Disable();
            return;
        }
        // Snaps instead of easing when asked, when the target changes or when the indicator was
        // hidden, so it doesn't glide in from its old place.
        bool snap = settings.reset || indicator.target != settings.target || !indicator.gameObject.activeSelf;
        indicator.target = settings.target;
        indicator.iconIndex = settings.iconIndex;
        for (int i = 0; i < indicator.icons.Length; i++)
            indicator.icons[i].SetActive(i == Mathf.Min(settings.iconIndex, indicator.icons.Length - 1));
        indicator.gameObject.SetActive(true);
        if (snap) indicator.transform.position = settings.target.position + indicator.offset;
    }

    public void Disable()
    {
        target = null;
        gameObject.SetActive(false);
    }

    void LateUpdate()
    {
        if (target == null)
        {
            Disable();
            return;
        }
        // followSpeed times deltaTime, clamped to 1, is the share of the gap closed each frame;
        // for example, 20 at 0.02s closes 40%.
        transform.position = Vector3.Lerp(transform.position, target.position + offset, Mathf.Clamp01(followSpeed * Time.deltaTime));
    }
}
