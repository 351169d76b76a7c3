/*
 * A UIBar holding two colours; Update only defers to UIBar.
 */
using UnityEngine;
using UnityEngine.UI;

public class HealthBar : UIBar
{
    public Color gunkColor;
    public Color scourColor;

    public override void Update()
    {
        
        base.Update();
    }
}
