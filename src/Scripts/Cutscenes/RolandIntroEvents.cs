using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RolandIntroEvents : MonoBehaviour
{
    public Enemy roland;

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void AggroRoland()
    {
        roland.ResetAggro();
        roland.SetAggro(0);
        Door doorBottle = FindObjectOfType<BottleExhibit>().door;
        if (doorBottle != null)
        {
            doorBottle.EnablePreviewLocking(true);
        }
        StartCoroutine(AggroRolandRoutine(roland));
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public IEnumerator AggroRolandRoutine(Enemy roland)
    {
        yield return new WaitForSeconds(0.1f);

        roland.anim.speed = 3.5f;
        roland.SetAggro(1);
        roland.targetEntity = Player.instance;

        yield return new WaitForSeconds(0.4f);
        Sting.Get("RolandRoar");
        roland.anim.speed = 1f;

        yield return new WaitForSeconds(1f);
        roland.SetAggro(2);
    }
}
