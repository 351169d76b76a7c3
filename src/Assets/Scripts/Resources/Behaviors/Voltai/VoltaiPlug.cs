/*
 * Plug on a cord. While its animator is in the Plug Connected state, it redraws the cord as a
 * curve between two anchors. PlugInRoutine runs a timed sequence: tweens that swing the plug out
 * and wiggle it, animator triggers, then a move toward plugTarget that ends when the connected
 * state is reached.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

using BoingKit;

public class VoltaiPlug : MonoBehaviour
{
    public LineRenderer tether;
    public Transform tetherStart;
    public Transform tetherEnd;
    public int chainCount;
    public float hangLength;
    public float cordLength;
    public Transform floor;
    public Transform originalParent;
    public Animator anim;
    public Rigidbody rb;
    public Vector3 origPos;
    public Quaternion origRot;
    public Transform plugTarget;

    public bool left;

    public void Awake()
    {
        // Keeps the rest pose; PlugInRoutine tweens back to origPos.z.
        origPos = transform.localPosition;
        origRot = transform.localRotation;
        AudioManager.CreateInstance(AudioManager.GetEventPath("voltaiRailTravel_LOOP"));
    }

    /// <summary>
    /// Runs as Unity's LateUpdate message and also when Voltai.UpdateEntity calls it. Either way it
    /// only draws while the connected state is active.
    /// </summary>
    public void LateUpdate()
    {
        if (anim.GetCurrentAnimatorStateInfo(0).IsName("Plug Connected"))
        {
            tether.enabled = true;
            var points = tether.PlotParabola(tetherStart.position, tetherEnd.position);
            tether.positionCount = points.Length;
            // Overwrites both endpoints with the exact anchor positions, so the cord meets the
            // plug and socket.
            points[0] = tetherStart.position;
            points[points.Length - 1] = tetherEnd.position;
            tether.SetPositions(points);
        }
    }

    public IEnumerator PlugInRoutine(Voltai voltai)
    {
        transform.parent = originalParent;
        rb.isKinematic = true;
        tether.enabled = true;
        // Puts the floor half a unit above the boss's height, under the cord's start.
        floor.position = new Vector3(tetherStart.position.x, voltai.transform.position.y + 0.5f, tetherStart.position.z);
        anim.enabled = true;
        anim.Play("Plug Open", -1, 0);

        // Tweens local z to exactly 5 over 0.45 s, since the offset is 5 minus the current z.
        DOTween.To(() => transform.localPosition, x => transform.localPosition = x, transform.localPosition + new Vector3(0, 0, 5 - transform.localPosition.z), 0.45f).SetEase(Ease.InOutSine);
        // Faces playerPosition over 0.125 s, then rolls +15, -30 and +15 degrees (net zero) while
        // z returns to origPos.z.
        DOTween.To(() => transform.rotation, x => transform.rotation = x, Quaternion.LookRotation(voltai.playerPosition.position - transform.position), 0.125f).SetEase(Ease.InOutSine).OnComplete(() =>
        {
            DOTween.To(() => transform.rotation, x => transform.rotation = x, transform.rotation * Quaternion.Euler(0, 0, 15), 0.2f).SetEase(Ease.InOutSine).OnComplete(() =>
            {
                DOTween.To(() => transform.rotation, x => transform.rotation = x, transform.rotation * Quaternion.Euler(0, 0, -30), 0.2f).SetEase(Ease.InOutSine).OnComplete(() =>
                {
                    DOTween.To(() => transform.localPosition, x => transform.localPosition = x, new Vector3(transform.localPosition.x, transform.localPosition.y, origPos.z), 0.2f).SetEase(Ease.InOutSine);
                    DOTween.To(() => transform.rotation, x => transform.rotation = x, transform.rotation * Quaternion.Euler(0, 0, 15), 0.2f).SetEase(Ease.InOutSine);
                });
            });
        });
        AudioManager.PlayOneShot("voltaiPlugRail");
        // The trigger waits add up to 1.4 s before Move To Toaster fires.
        yield return new WaitForSeconds(0.4f);
        anim.SetTrigger("Open Holes");
        yield return new WaitForSeconds(0.2f);
        anim.SetTrigger("Extend Prongs");
        yield return new WaitForSeconds(0.4f);
        anim.SetTrigger("Open Toaster");
        yield return new WaitForSeconds(0.4f);
        anim.SetTrigger("Move To Toaster");

        float timer = 0;
        const float speed = 7.5f;

        // Measured once. For example, 15 units at 7.5 per second is 2 s, so Drop fires from 1.55 s
        // and Plugged In from 2.25 s, and each is set again every frame after its threshold.
        float dist = (plugTarget.position - transform.position).magnitude;
        while (!anim.GetCurrentAnimatorStateInfo(0).IsName("Plug Connected"))
        {
            if (timer >= dist / speed - 0.45f)
            {
                anim.SetTrigger("Drop");
            }

            if (timer >= dist / speed + 0.25f)
            {
                anim.SetTrigger("Plugged In");
            }

            // Steps from the animated child's position toward a point half a unit above plugTarget
            // at 7.5 units per second.
            transform.position = Vector3.MoveTowards((anim.transform).position, new Vector3(plugTarget.position.x, plugTarget.position.y + 0.5f, plugTarget.position.z), speed * Time.deltaTime);
            // Faces away from the target, then the next line forces a -90 degree pitch while
            // keeping yaw and roll.
            transform.localRotation = Quaternion.LookRotation((transform.position - plugTarget.position).normalized, Vector3.right);
            transform.rotation = Quaternion.Euler(new Vector3(-90, transform.rotation.eulerAngles.y, transform.rotation.eulerAngles.z));
            timer += Time.deltaTime;

            yield return null;
        }

        AudioManager.PlayOneShot("voltaiPlugSocketConnect");
    }

    public void PopOut()
    {
        anim.SetTrigger("Pop Out");
    }
}
