using UnityEngine;
using UnityEngine.Events;

// A scene event that follows a saved flag: loading its state runs onSet once the flag is set.
public class FlagEvent : MonoBehaviour
{
    public string flag;
    public UnityEvent onSet;

    public void LoadState()
    {
        if (CrabFile.current.GetInt(flag) > 0)
            onSet.Invoke();
    }
}
