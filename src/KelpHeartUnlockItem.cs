/*
 * Chooses between a first-time pickup sequence and a settled state for the kelp heart, keyed on
 * the ObtainedKelpHeart progress flag. A first pickup runs UnlockRoutine, which stills every
 * Buoyancy and its MegaBob children, locks player input, steps the camera's heart cutscene,
 * outline and wave on short waits, hides the bobbing children, then unlocks input and deactivates
 * the object. A repeat visit skips the cutscene and only stills and lights the kelp. Unlocked
 * records the flag, counts the heart on the Player and plays the collect sound without the base
 * skill unlock.
 */
using UnityEngine;
using Rewired;
using FMODUnity;
using System.Collections.Generic;
using System.Collections;
using Unity.Mathematics;
using NaughtyAttributes;
using DG.Tweening;
using UnityEngine.Playables;

public class KelpHeartUnlockItem : UnlockItem
{
    public override void ObtainItem()
    {
        // The testing flag lets the sequence replay even when the heart is already recorded.
        if (!ProgressReader.instance.GetProgress("ObtainedKelpHeart", ProgressReaderBase.ChoiceEnum.None) || ProgressReader.instance.testing)
        {
            StartCoroutine(UnlockRoutine());
        }
        else
        {
            foreach (var buoyancy in gameObject.GetComponentsInChildren<Buoyancy>(true))
            {
                buoyancy.bobStrength = 0f;
                buoyancy.enabled = false;
                // Each child of a Buoyancy needs MegaBob and MeshRenderer components, or these
                // lookups return null.
                foreach (Transform child in buoyancy.transform)
                {
                    var megaBob = child.GetComponent<MegaBob>();
                    megaBob.bob.strength = 0;
                    // Reading .material gives this renderer its own material instance, so the
                    // outline change stays on this kelp.
                    ApplyBrightnessOutline(child.GetComponent<MeshRenderer>().material, 1f);
                    megaBob.enabled = false;
                }
            }
        }
    }

    public override void Unlocked()
    {
        gameObject.layer = 7;
        FindObjectOfType<Player>().heartkelpUnlocked++;
        ProgressWriter.instance.SetProgress("ObtainedKelpHeart", ProgressReaderBase.ChoiceEnum.None, true);
        FMODUnity.RuntimeManager.PlayOneShotAttached("event:/SFX/CollectibleGet", gameObject);
    }

    // The kelp's glowing outline
    public void ApplyBrightnessOutline(Material material, float brightness)
    {
        material.SetFloat("_OutlineBrightness", brightness);
    }

    /// <summary>
    /// Deactivates instead of destroying, so the object and its components remain in the scene.
    /// </summary>
    public override void Destroy()
    {
        gameObject.SetActive(false);
    }

    public IEnumerator UnlockRoutine()
    {
        foreach (var buoyancy in gameObject.GetComponentsInChildren<Buoyancy>(true))
        {
            FMODUnity.RuntimeManager.PlayOneShotAttached("event:/SFX/Glide", gameObject);
            DOTween.To(() => 0, x => buoyancy.bobStrength = x, buoyancy.oldBobStrength, 0.1f);
            buoyancy.enabled = false;
            foreach (Transform child in buoyancy.transform)
            {
                var megaBob = child.GetComponent<MegaBob>();
                megaBob.bob.strength = 0;
                ApplyBrightnessOutline(child.GetComponent<MeshRenderer>().material, 1f);
                megaBob.enabled = false;
            }
        }
        FindObjectOfType<Player>().SetInputLock(true);
        // The waits add up to 0.65 s: 0.25 before the cutscene, 0.1 before hiding, 0.2 before the
        // wave and 0.1 before the outline goes off.
        yield return new WaitForSeconds(0.25f);
        FindObjectOfType<CameraController>().UnlockHeartCutscene();
        FindObjectOfType<CameraController>().UnlockHeartOutlineOn(true);
        yield return new WaitForSeconds(0.1f);
        foreach (var buoyancy in gameObject.GetComponentsInChildren<Buoyancy>(true))
        {
            foreach (Transform child in buoyancy.transform)
            {
                child.gameObject.SetActive(false);
            }
        }
        yield return new WaitForSeconds(0.2f);
        FindObjectOfType<CameraController>().UnlockHeartWaveIncoming();
        yield return new WaitForSeconds(0.1f);
        FindObjectOfType<CameraController>().UnlockHeartOutlineOn(false);
        FindObjectOfType<Player>().SetInputLock(false);
        Destroy();
    }
}
