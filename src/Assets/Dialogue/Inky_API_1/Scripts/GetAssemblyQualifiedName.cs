/*
 * Inspector button that logs the assembly-qualified type name of the assigned component, which
 * includes its assembly name.
 */
using UnityEngine;
using NaughtyAttributes;

public class GetAssemblyQualifiedName : MonoBehaviour
{
    public MonoBehaviour scriptToCheck;

    [Button("Print Name", EButtonEnableMode.Always)]
    public void PrintName()
    {
        Debug.Log(scriptToCheck.GetType().AssemblyQualifiedName);
    }

}
