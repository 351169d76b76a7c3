/*
 * Status effect that casts its target to Shell, makes it invincible with no time limit and
 * switches on its jessShell object; removal cancels the invincibility and switches jessShell off
 * again. DieRoutine waits durationOfEffect seconds and then removes the effect from the stored
 * shell, and ActivateSpectralShell spawns five radial gunk objects parented to the shell's knight.
 */
using System.Collections;
using UnityEngine;

public class SpectralShell : StatusEffect
{
    public override void OnApplied(Entity target)
    {
        // The cast throws InvalidCastException for a non-Shell target; OnRemoved and DieRoutine
        // use this stored shell rather than their own argument.
        shellObj = (Shell)target;
        // Infinite duration, so no timer ends it; OnRemoved calls CancelInvincibility.
        shellObj.MakeInvincible(float.PositiveInfinity);
        hasActivated = false;

        shellObj.jessShell.gameObject.SetActive(true);
        shellObj.jessShell.SetActive(true);
        shellObj.jessShell.gameObject.active = true;
    }
    public override void UpdateEffect(Entity target)
    {
        base.UpdateEffect(target);
    }

    public override void OnRemoved(Entity target)
    {
        shellObj.CancelInvincibility();
        shellObj.jessShell.SetActive(false);
    }    

    public IEnumerator DieRoutine()
    {
        yield return new WaitForSeconds(durationOfEffect);
        Remove(shellObj);
    }

    public void ActivateSpectralShell()
    {
        for (int i = 0; i < 5; i++)
        {
            GameObject gunk = UnityEngine.Object.Instantiate(Resources.Load("Hunter/Gunk/Lv1GunkRadial"), shellObj.shellKnight.gameObject.transform.position, Quaternion.identity, shellObj.shellKnight.gameObject.transform) as GameObject;

            if (i == 0)
            {
                // Set on the first of the five spawns; the loop itself never reads it.
                hasActivated = true;
            }
        }
    }

    public Shell shellObj;
    public bool hasActivated;
    public float durationOfEffect;
    public float size;
    public float umamiRegenScale;
}
