using UnityEngine;

//The visible model of a shell, switched off while the shell is held or hidden
public class ShellView : MonoBehaviour
{
}
