/*
 * Drives the shell armor bar. Health is scaled to 0–100, snapped to steps of 24, eased into the
 * fill, and tinted by band: panic, start-up, active or default.
 */
using UnityEngine.UI;
using UnityEngine;

public class ArmorBar : UIBar
{
    public Color scourColor;
    public override void Update()
    {
        // With no shell the value is 0, which falls in the panic band.
        var p = (value: player.shell ? 100f * player.shell.health / player.shell.startingHealth : 0f, min: 0f, max: 100f);

        if(target == null)
        {
            Init(player);
        }
        
        float slice = 24.0f;

        Color mainColor = fillColor;
        // The scour color replaces the base tint while a shell-ability side prompt is showing or
        // the player has a scour effect.
        if(GUIManager.instance.HUD.sidePrompts.Exists(t => t.data.tutorialType == TutorialCollection.Tutorials.ShellAbility) || player.statusEffects.HasEffectOfType(typeof(ScourEffect)))
            mainColor = scourColor;

        Color defaultColor = Color.Lerp(Color.white, mainColor, 0.5f);
        Color panicColor = Color.Lerp(Color.black, mainColor, 0.5f);

        // Rounds to the nearest multiple of 24; for example 70 / 24 = 2.92, which rounds to 3,
        // giving 72.
        float val = Mathf.RoundToInt(((p.value) / (slice))) * (slice);

        // Moves at most one full bar per unscaled second, so the fill keeps easing while time is
        // paused.
        fill.fillAmount = Mathf.MoveTowards(fill.fillAmount, val/100, Time.unscaledDeltaTime * 1);

        if(p.value - p.min < 12)//panic
        {
            // At 0 the color is fully the panic color, and it reaches the default color at 12.
            Color color = Color.Lerp(defaultColor, panicColor, 1 - (p.value - p.min)/12f);
            fill.color = color.Change(a: fill.color.a);
        }
        else if(p.value < (p.max - 7) && p.value > (p.max - 13)) //start up
        {
            // Covers values between 87 and 93. The color is white at 88 or below and fades toward
            // the default color, so at 92 the white weight is 1 - 4/6 = 0.33.
            Color color = Color.Lerp(defaultColor, Color.white, 1 - (p.value - (p.max - 12)) / 6f);
            fill.color = color.Change(a: fill.color.a);
        }
        else if(p.value > (p.max - 6)) //Active
        {
            fill.color = Color.white.Change(a: fill.color.a);
        }
        else
        {
            fill.color = defaultColor.Change(a: fill.color.a);
        }
    }
}
