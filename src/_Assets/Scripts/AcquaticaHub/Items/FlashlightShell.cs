/*
 * Drives a shell's flashlight. Enabling ramps the light along lightCurve and Deactivate ramps it
 * along unlightCurve, both toward half strength for an oxidized shell and full strength otherwise.
 * Each entity update also weights a post-process volume by battery energy times oxidation
 * progress.
 */
using System.Collections;
using System.Collections.Generic;
using FMOD.Studio;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

public class FlashlightShell : Shell
{
    public const string subSurfColorParam = "_SubsurfaceColor";

    public ShellNest nest;
    public Light flashLight;
    public PostProcessVolume ppZone;
    [ColorUsage(false, true)]
    public Color litColor;
    public float lightTime;
    public float lightIntensity;

    public bool active;
    public bool semiActive;

    public AnimationCurve lightCurve = AnimationCurve.Linear(0, 0, 1, 1);
    public AnimationCurve unlightCurve = AnimationCurve.Linear(0, 1, 1, 0);

    public override void OnEnable()
    {
        base.OnEnable();
        Activate();
    }

    public void Activate()
    {
        if (!nest.shell)
        {
            return;
        }
        StartCoroutine(SetLightRoutine(nest.shell.oxidized ? 0.5f : 1, lightCurve));
    }

    public IEnumerator SetLightRoutine(float endAmount, AnimationCurve curve, float time = 1)
    {
        // Start time is time plus 1 minus the grade value, clamped to 0 to 1; with grade value 1
        // and time 1, the curve runs its full length.
        float currentTime = Mathf.Clamp(time + (1 - SevenWonders.GetGradeValue(stats.grade)), 0, 1);
        while (currentTime > 0)
        {
            currentTime -= Time.deltaTime;
            SetLightAmount(curve.Evaluate(1 - currentTime / time) * endAmount);
            yield return null;
        }
    }

    public void SetLightAmount(float f)
    {
        flashLight.color = (Color.white + litColor * 2) / 3;
        // Lower battery energy brightens the light: the last factor is 2 at full energy and 4 when
        // empty.
        flashLight.intensity = SevenWonders.GetGradeValue(stats.grade) * lightIntensity * f * (2 + (1 - nest.battery.energy) * 2);
        nest.flashlightParticle.startColor = litColor * 3;
    }


    public override void UpdateEntity()
    {
        nest.uiData.displayGrade = true;
        base.UpdateEntity();
        ppZone.weight = nest.battery.energy * nest.shell.oxidizedProgress;
    }

    public void Deactivate()
    {
        StartCoroutine(SetLightRoutine(nest.shell.oxidized ? 0.5f : 1, unlightCurve));
    }
}
