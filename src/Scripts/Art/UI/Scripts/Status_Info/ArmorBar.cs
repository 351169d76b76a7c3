using UnityEngine.UI;
using UnityEngine;

public class ArmorBar : UIBar
{
    public Color scourColor;
    public override void Update()
    {
        IntPool p = null;

        if(target == null)
        {
            Init(player);
        }
        
        float slice = 24.0f;

        Color mainColor = player.colorFromBody;
        if(TutorialPrompts.atMax.tutorialEnabled || player.isScoured)
            mainColor = scourColor;

        Color defaultColor = Color.Lerp(Color.white, mainColor, 0.5f);
        Color panicColor = Color.Lerp(Color.black, mainColor, 0.5f);

        float val = Mathf.RoundToInt(((p.value) / (slice))) * (slice);

        fill.fillAmount = Mathf.MoveTowards(fill.fillAmount, val/100, Time.unscaledDeltaTime * 1);

        if(p.value - p.min < 12)//panic
        {
            Color color = Color.Lerp(defaultColor, panicColor, 1 - (p.value - p.min)/12f);
            fill.SetColorRGB(color);
        }
        else if(p.value < (p.max - 7) && p.value > (p.max - 13)) //start up
        {
            Color color = Color.Lerp(defaultColor, Color.white, 1 - (p.value - (p.max - 12)) / 6f);
            fill.SetColorRGB(color);
        }
        else if(p.value > (p.max - 6)) //Active
        {
            fill.SetColorRGB(Color.white);
        }
        else
        {
            fill.SetColorRGB(defaultColor);
        }
    }
}
