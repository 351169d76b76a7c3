/*
 * Give switches on the GameObject of the assigned Shell, which must not be null.
 */
using UnityEngine;
using NaughtyAttributes;


public class GiveShell : MonoBehaviour
{

    public Shell shell;

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void Give()
    {
        shell.gameObject.SetActive(true);
    }
}
