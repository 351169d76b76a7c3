/*
 * Drives a floating enemy health bar that has a poise gauge, refreshed in LateUpdate while its
 * enemy is alive. LateUpdate calls UpdatePoise, which maps poise through a curve to a slider
 * offset and an outline colour. It switches between PoiseBreak and EndPoiseBreak by comparing the
 * enemy's stunned flag with whether the break image is shown. Every instance joins a static list
 * in Awake and leaves it in OnDestroy, and that list lets an idle enemy's bar hold its position
 * while another bar's enemy is active. The enemy field must be set (Initialize casts to Enemy)
 * before LateUpdate, which reads it without a null check.
 */
using NaughtyAttributes;
using DG.Tweening;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class EnemyHealthBar : UIBar
{
    public RectTransform rect;
    public Entity entity;

    public GameObject hasUmamiImage;

    /// <summary>
    /// Compared as a squared distance: with 15, the bar hides once the player is 15 or more units
    /// away (sqrMagnitude of at least 225).
    /// </summary>
    public float cullDistance = 15.0f;
    /// <summary>
    /// Mirrors the last SetCulled call, so child graphics are toggled only when the culled state
    /// changes.
    /// </summary>
    private bool culled;
    public Image border;

    [Foldout("Poise Bar")]
    public float poiseMaskWidth;

    [Foldout("Poise Bar")]
    public RectTransform poiseBuildupTF;

    [Foldout("Poise Bar")]
    public Image poiseFullBar;

    [Foldout("Poise Bar")]
    public Gradient poiseOutlineActiveColor;

    [Foldout("Poise Bar")]
    public Color poiseOutlineInactiveColor;

    [Foldout("Poise Bar")]
    public float poiseOutlineFlashSpeed = 5.0f;

    [Foldout("Poise Bar")]
    public AnimationCurve poiseBarWidthCurve;

    [Foldout("Poise Bar")]
    public Image poiseBreakImage;

    [Foldout("Poise Bar")]
    public float buildupHeight = 12.0f;

    [Foldout("Poise Bar")]
    public float fullHeight = 25.0f;

    public Enemy enemy;
    /// <summary>
    /// Shared by every bar; Awake recreates it if null before adding this bar.
    /// </summary>
    public static List<EnemyHealthBar> allEnemyHealthBars = new List<EnemyHealthBar>();

    /// <summary>
    /// Holds the curve-mapped value from the previous UpdatePoise; exactly 0 triggers the drop
    /// animation.
    /// </summary>
    public float previousPoisePercentage;

    /// <summary>
    /// The single position tween; it is killed before any new tween or snap so two tweens never
    /// fight over rect.
    /// </summary>
    public Tweener tweener;

    public TextMeshProUGUI debugText;
    public TextMeshProUGUI debugPoiseText;

    public override void Awake()
    {
        if (allEnemyHealthBars == null) allEnemyHealthBars = new List<EnemyHealthBar>();
        allEnemyHealthBars.Add(this);
        base.Awake();
    }

    public void OnDestroy()
    {
        // Removal keeps the idle scan in LateUpdate from reading destroyed bars.
        allEnemyHealthBars.Remove(this);
    }

    public virtual void Initialize(Entity e)
    {
        // The as-cast leaves enemy null for a non-Enemy entity, and LateUpdate reads enemy fields
        // directly.
        enemy = e as Enemy;
    }

    public void UpdatePoise()
    {
        // Raw fraction, e.g. 30 of 60 poise gives 0.5; the debug text shows this value as a
        // percentage before curve mapping.
        float poisePercentage = enemy.currentPoise / enemy.maxPoise;

        debugPoiseText.text = Round(poisePercentage * 100, 10).ToString();

        // From here the curve-mapped value drives the slider, the colour, the flash threshold and
        // the stored previous value.
        poisePercentage = poiseBarWidthCurve.Evaluate(poisePercentage);

        // E.g. a width of 200 and a curve value of 0.5 put the slider at x 100.
        float currentPosePosition = poiseMaskWidth * poisePercentage;
        poiseBuildupTF.anchoredPosition = new Vector2(currentPosePosition, poiseBuildupTF.anchoredPosition.y);
    
        // While stunned, only the break image pulses between white and the inactive colour, at
        // 1.8π radians per second.
        if (!enemy.stunned)
        {
            Color targetColor = poiseOutlineActiveColor.Evaluate(poisePercentage);
            poiseFullBar.color = targetColor;
            border.color = targetColor;

            // Whenever the previous value was 0, the bar snaps to fullHeight and slides to
            // buildupHeight over 0.2 s; outside play mode only the colours are set.
            if (previousPoisePercentage == 0 && Application.isPlaying) 
            {
                if (tweener != null) tweener.Kill();
                rect.anchoredPosition = new Vector2(rect.anchoredPosition.x, fullHeight);
                tweener = rect.DOAnchorPos(new Vector2(rect.anchoredPosition.x, buildupHeight), 0.2f).SetEase(AnimationCurve.EaseInOut(0f, 0f, 1f, 1f));
            }

            // Color.Lerp clamps t, so the negative half of the sine shows pure white; with speed 5
            // the sine runs at 30 radians per second.
            if (enemy.currentPoise < enemy.maxPoise && poisePercentage >= 0.5f) poiseFullBar.color = Color.Lerp(Color.white, targetColor, Mathf.Sin(Time.time * 6 * poiseOutlineFlashSpeed));
        }
        else poiseBreakImage.color = Color.Lerp(Color.white, poiseOutlineInactiveColor, Mathf.Sin(Time.time * 3.1415f * 1.8f));

        previousPoisePercentage = poisePercentage;
    }

    /// <summary>
    /// Slides the bar to y 0, hides the buildup slider, whitens the gauge, clears the border and
    /// shows the break image.
    /// </summary>
    public void PoiseBreak()
    {
        if (tweener != null) tweener.Kill();
        if (Application.isPlaying) tweener = rect.DOAnchorPos(new Vector2(rect.anchoredPosition.x, 0), 0.2f).SetEase(AnimationCurve.EaseInOut(0f, 0f, 1f, 1f));
        

        poiseBuildupTF.gameObject.SetActive(false);

        poiseBreakImage.color = Color.white;
        poiseFullBar.color = Color.white;
        border.color = Color.clear;

        poiseBreakImage.gameObject.SetActive(true);
    }

    /// <summary>
    /// Snaps back to fullHeight without a tween and resets the slider to x 0, ready for the next
    /// build from empty.
    /// </summary>
    public void EndPoiseBreak()
    {
        if (tweener != null) tweener.Kill();
        rect.anchoredPosition = new Vector2(rect.anchoredPosition.x, fullHeight);

        poiseBuildupTF.gameObject.SetActive(true);
        poiseBreakImage.gameObject.SetActive(false);

        poiseBuildupTF.anchoredPosition = new Vector2(0, poiseBuildupTF.anchoredPosition.y);
    }

    /// <summary>
    /// Shows the icon only when umamiDrops is non-zero; a non-Enemy entity only logs a warning and
    /// leaves the icon as it was.
    /// </summary>
    public void InitUmamiIcon(Entity e)
    {
        if (e is Enemy umamiEnemy)
        {
            if (umamiEnemy.umamiDrops == 0) hasUmamiImage.gameObject.SetActive(false);
            else hasUmamiImage.gameObject.SetActive(true);
        }
        else Debug.LogWarning(e + " doesn't any emotions???");
    }

    public virtual void LateUpdate()
    {
        if (enemy.dead == false)
        {
            // Deactivation stops later LateUpdates, but the rest of this frame's update still
            // runs.
            if (Player.instance.inCutscene) gameObject.SetActive(false);

            debugText.text = Round(enemy.health / enemy.startingHealth * 100, 10).ToString();

            UpdatePoise();

            // Fires only on a mismatch between stunned and the break image, so each transition
            // runs PoiseBreak or EndPoiseBreak once.
            if (enemy.stunned && poiseBreakImage.gameObject.activeSelf == false) PoiseBreak();
            else if (enemy.stunned == false && poiseBreakImage.gameObject.activeSelf) EndPoiseBreak();

            // Each branch fires only when the culled flag disagrees with the distance test, so
            // SetCulled runs once per crossing.
            if (culled && (Player.instance.transform.position - rect.transform.position).sqrMagnitude < cullDistance * cullDistance)
            {
                SetCulled(false);
            }
            else if (!culled && (Player.instance.transform.position - rect.transform.position).sqrMagnitude >= cullDistance * cullDistance)
            {
                SetCulled(true);
            }

            // An idle enemy's bar is positioned only when no other bar's enemy has a non-null,
            // non-idle state; the return leaves LateUpdate early.
            if (enemy._currentAIState == enemy.p_idleState)
            {
                foreach(EnemyHealthBar healthBar in allEnemyHealthBars)
                {
                    if (healthBar.enemy == enemy) continue;
                    if (healthBar.enemy._currentAIState && healthBar.enemy._currentAIState != healthBar.enemy.p_idleState) return;
                }

                SetRectPosition();

            }
            else if (!SetRectPosition())
            {
                enemy.TransitionStates(enemy._currentAIState, enemy.p_idleState);
            }

        }
    }

    public override void SetAmount(int amount, bool showWarning = true)
    {

        base.SetAmount(amount, showWarning);
    }

    public virtual bool SetRectPosition()
    {
        return false;
    }

    /// <summary>
    /// Includes inactive children and toggles Graphic.enabled rather than active state, so hidden
    /// graphics stay hidden when their objects are reactivated.
    /// </summary>
    private void SetCulled(bool value)
    {
        culled = value;
        foreach (Graphic graphic in GetComponentsInChildren<Graphic>(true)) graphic.enabled = !value;
    }
}
