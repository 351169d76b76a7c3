/*
 * DropCan records FinishedBingus, sets the MSSShellSpit choice and plays Spit. On later loads,
 * Awake sees FinishedBingus and spawns the can at canSpawn straight away.
 */
using UnityEngine;
using FMODUnity;

public class MSSCanSpawner : MonoBehaviour
{
    public Animator anim;
    public Transform canSpawn;
    public Shell canPrefab;
    public Shell currentCan;


    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void Awake()
    {
        if(ProgressManager.Instance.CheckProgress("FinishedBingus"))
        {
            SpawnShell();
        }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void SpawnShell()
    {
        // Overwrites currentCan and leaves any earlier spawned can in place.
        currentCan = Instantiate(canPrefab, canSpawn.position, canSpawn.rotation);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void DropCan()
    {
        // The flag is written before the animation plays, so the can spawns on the next load even
        // if Spit is cut short.
        ProgressManager.Instance.SetProgress("FinishedBingus");
        ProgressManager.Instance.SetChoice(ProgressReaderBase.ChoiceEnum.MSSShellSpit, 1);
        anim.Play("Spit");
    }
}
