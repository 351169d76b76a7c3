using System;
using System.Collections;
using UnityEngine;

// A change a shell is forced through: once due (TIME: after time seconds) it calls onTransition, then onEnd
public class ShellTransition
{
    public enum SHELL_TRANSITION_TYPES { TIME }
    public SHELL_TRANSITION_TYPES type;
    public float time;
    public Action onTransition, onEnd;

    public ShellTransition(SHELL_TRANSITION_TYPES type, float time, Action onTransition, Action onEnd)
    {
        this.type = type;
        this.time = time;
        this.onTransition = onTransition;
        this.onEnd = onEnd;
    }

    public IEnumerator Run(Shell shell)
    {
        yield return new WaitForSeconds(time);
        if (shell.forceTransition != this) yield break;
        onTransition?.Invoke();
        onEnd?.Invoke();
        shell.forceTransition = null;
    }
}
