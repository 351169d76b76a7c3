using UnityEngine;

// Keeps a boss's drop routine tracked when the boss dies outside its origin scene
public class AlwaysDropHandler : MonoBehaviour
{
    public Coroutine dropRoutine;

    public void Initialize(Coroutine routine)
    {
        dropRoutine = routine;
    }
}
