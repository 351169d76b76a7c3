/*
 * Logs the GameObject's name through quadador when this object is enabled or disabled; each case
 * is switched by its own flag.
 */
using UnityEngine;

public class LogEnabledOrDisabled : MonoBehaviour
{
    public bool logOnEnable;
    public bool logOnDisable;

    public void OnEnable()
    {
        if (logOnEnable)
            quadador.print($"{this.gameObject.name} was enabled");
    }

    public void OnDisable()
    {
        if (logOnDisable)
            quadador.print($"{this.gameObject.name} was disabled");
    }
}
