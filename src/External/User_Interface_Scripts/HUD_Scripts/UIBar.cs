/*
 * Each frame the bar's fill eases towards currentAmount/maxAmount. Initialize sets the values and
 * snaps the fill to them at once. SetAmount and UpdateBarImage only change the values, and the
 * eased fill then follows. A rise passed to SetAmount can also start a flash coroutine that shows
 * flashFill at the new level while the icon pulses. BlinkWarning separately blinks warningFill at
 * the width of a cost. All the timing uses unscaled time, so the bar keeps animating while the
 * game's time scale is zero.
 */
using System.Collections;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

// A HUD bar: fill (eased towards current/max), a flash for gains, a blinking warning for costs.
public class UIBar : MonoBehaviour {
    public Image fill, flashFill, warningFill, emptyFill, background, icon, image;
    public TextMeshProUGUI _label;
    public string title;
    public bool isOutline;

    public Player player;
    public Entity target;

    public int maxAmount = 1;
    public int currentAmount;
    public float fillSpeed = 1;
    public float blinkTime = 0.5f;
    public Color bleachedColor = Color.gray;
    public Color fillColor = Color.white;

    /// <summary>
    /// A maxAmount of zero or less gives 0 instead of a division by zero; 30 of 120 gives 0.25.
    /// </summary>
    public float fillTarget { get { return maxAmount > 0 ? (float)currentAmount / maxAmount : 0; } }

    /// <summary>
    /// The fill's authored colour is kept here so SetBleached(false) can put it back.
    /// </summary>
    public virtual void Awake() {
        if (fill) {
            fillColor = fill.color;
        }
    }

    public void Init(Player p) {
        player = p;
        target = p;
    }

    // Follows the player again, filled to its maximum
    public void RefillBar(Player p) {
        Init(p);
        SetAmount(maxAmount, false);
    }

    public virtual void Update() {
        // The fill moves at most fillSpeed per real second, so with fillSpeed 1 an empty bar takes
        // one second to fill.
        fill.fillAmount = Mathf.MoveTowards(fill.fillAmount, fillTarget, Time.unscaledDeltaTime * fillSpeed);
    }

    public void InitBar(float amount, float max = 0) {
        // A max of zero or less makes the amount its own maximum, which gives a full bar:
        // InitBar(42.6f) becomes Initialize(43, 43).
        Initialize(Mathf.RoundToInt(max > 0 ? max : amount), Mathf.RoundToInt(amount));
    }

    public virtual void Initialize(int maxAmount, int amount) {
        this.maxAmount = maxAmount;
        currentAmount = amount;
        fill.fillAmount = fillTarget;
    }

    public virtual void SetAmount(int amount, bool showWarning = true) {
        // Only rises flash, and RefillBar turns the flash off. FlashFill runs before currentAmount
        // changes and adds the difference back to it, so the flash shows the new amount.
        if (showWarning && amount > currentAmount) {
            FlashFill(amount - currentAmount);
        }
        currentAmount = amount;
    }

    public void UpdateBarImage(float percent) {
        fill.fillAmount = percent;
        // currentAmount is worked out from the percent, so 0.4 of a max of 7 gives 2.8, rounded to
        // 3. Update then eases the fill to 3/7.
        currentAmount = Mathf.RoundToInt(percent * maxAmount);
    }

    public virtual void FlashFill(int amount) {
        // The icon's current sprite is passed in so the routine can put it back at the end.
        StartCoroutine(BlinkPulseRoutine(icon, this, icon.sprite, currentAmount + amount));
    }

    public IEnumerator BlinkPulseRoutine(Image pulse, UIBar bar, Sprite sprite, int amount) {
        bar.flashFill.gameObject.SetActive(true);
        bar.flashFill.fillAmount = bar.maxAmount > 0 ? (float)amount / bar.maxAmount : 0;
        for (float t = 0; t < blinkTime; t += Time.unscaledDeltaTime) {
            // The PingPong of t*4 climbs from 0 to 1 and back every half second; it sets the flash
            // alpha and scales the icon up to 1.25.
            float k = Mathf.PingPong(t * 4, 1);
            pulse.transform.localScale = Vector3.one * (1 + 0.25f * k);
            bar.flashFill.color = new Color(1, 1, 1, k);
            yield return null;
        }
        pulse.transform.localScale = Vector3.one;
        pulse.sprite = sprite;
        bar.flashFill.gameObject.SetActive(false);
    }

    public void BlinkWarning(float cost) {
        StartCoroutine(BlinkWarningRoutine(cost));
    }

    public IEnumerator BlinkWarningRoutine(float cost) {
        warningFill.gameObject.SetActive(true);
        // The cost is shown as a share of the max, so a cost of 25 of 100 lights a quarter of the
        // bar.
        warningFill.fillAmount = maxAmount > 0 ? cost / maxAmount : 0;
        for (float t = 0; t < blinkTime; t += Time.unscaledDeltaTime) {
            warningFill.color = new Color(1, 1, 1, Mathf.PingPong(t * 4, 1));
            yield return null;
        }
        warningFill.gameObject.SetActive(false);
    }

    public void ShakeWhileLoading() {
        transform.DOShakePosition(0.2f, 3);
    }

    public void SetBleached(bool bleached) {
        fill.color = bleached ? bleachedColor : fillColor;
    }

    public float Round(float value, int precision) {
        // precision is a scale, not a count of decimals: Round(1.234f, 100) gives 1.23.
        return Mathf.Round(value * precision) / precision;
    }
}
