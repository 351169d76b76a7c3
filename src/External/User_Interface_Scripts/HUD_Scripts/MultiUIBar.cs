/*
 * Splits one bar's total into a column of cloned sub-bars holding amountPerBar each, then keeps
 * those clones in step with the total. Initialize on the main bar builds and stacks the clones.
 * Each clone is flagged as a sub-bar, so its own Initialize only stores its slice. SetAmount
 * spreads a new total across the clones in list order, and the flash, warning and bleach calls
 * forward their effects to them.
 */
using System.Collections.Generic;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.UI;
using Belvinia;

public class MultiUIBar : UIBar {
    public int amountPerBar;
    
    public float margin;
    public int totalCurrentAmount;
    public int totalMaxAmount;
    public List<MultiUIBar> subBars;

    public bool isSubBar;
    public Coroutine blinkPulseRoutine;
    
    public AnimationCurve scaleUpCurve;
    public AnimationCurve scaleDownCurve;

    public override void Initialize(int maxAmount, int amount) {
        maxAmount = Mathf.Min(maxAmount, F.MAX_UMAMI);
        totalCurrentAmount = amount;
        totalMaxAmount = maxAmount;
        image = GetComponentInChildren<Image>();

        if (isSubBar) {
            return;
        }
        
        ClearSubBars();
        
        bool prevBarInactive = false;
        // Makes one clone per amountPerBar step, so amountPerBar must be positive or i never
        // advances. Example: max 25, amount 13, 10 per bar gives slices of 10/10, 10/3 and 5/0
        // (max/current).
        for (int i = 0; i < maxAmount; i += amountPerBar) {
            if (prevBarInactive) {
                Debug.LogError("HEALTH BAR IS BROKEN!!");
                break;
            }
            
            UIBar newBar;
            
            newBar = Instantiate(this, transform.parent);
            
            subBars.Add(newBar as MultiUIBar);
            
            var newMultiBar = ((MultiUIBar)newBar);
            
            int currentMaxAmount = Mathf.Min(maxAmount - i, amountPerBar);
            int currentAmount = Mathf.RoundToInt(Mathf.Clamp(amount - i, 0, amountPerBar));

            
            // Set before Initialize so the clone returns early instead of repeating the whole
            // split on itself.
            newMultiBar.isSubBar = true;
            newMultiBar.Initialize(currentMaxAmount, currentAmount);
            newMultiBar.blinkPulseRoutine = null;
            
            newMultiBar.icon.sprite = icon.sprite;
            newBar.background.sprite = background.sprite;
            newBar.fill.sprite = fill.sprite;
            newBar.flashFill.sprite = flashFill.sprite;
            newBar.warningFill.sprite = warningFill.sprite;
            newBar.emptyFill.sprite = emptyFill.sprite;

            newMultiBar.isOutline = isOutline;
            newMultiBar.title = title;
            
            // A short slice can only be the last one; any further iteration logs an error and
            // stops.
            if (newMultiBar.totalMaxAmount < amountPerBar) {
                prevBarInactive = true;
            }
        }
        
        ((RectTransform)icon.transform).anchoredPosition = ((RectTransform)subBars[0].icon.transform).anchoredPosition * 0.66f;
        
        // Reading subBars[0] just above needs at least one clone, so maxAmount must be above zero.
        // Clones are stacked downward, starting half a background height plus half a margin above
        // the background. With y 0, height 20 and margin 4 they land at 12, -12 and -36.
        float firstY;
        if (totalMaxAmount < amountPerBar) {
            firstY = ((RectTransform)background.transform).localPosition.y + ((RectTransform)background.transform).sizeDelta.y / 2 + margin / 2;
        } else {
            firstY = ((RectTransform)background.transform).localPosition.y + ((RectTransform)background.transform).sizeDelta.y / 2 + margin / 2;
        }

        foreach (var bar in subBars) {
            ((RectTransform)bar.transform).localPosition = new Vector3(((RectTransform)bar.transform).localPosition.x, firstY, ((RectTransform)bar.transform).localPosition.z);

            bar._label.transform.localPosition = _label.transform.localPosition;
            
            firstY -= ((RectTransform)background.transform).sizeDelta.y + margin;
        }
        
        ((RectTransform)_label.transform).anchoredPosition = new Vector3(((RectTransform)_label.transform).anchoredPosition.x, ((RectTransform)subBars[subBars.Count - 1].background.transform).anchoredPosition.y * 1.5f);
        ((RectTransform)_label.transform).position = new Vector3(((RectTransform)_label.transform).position.x, subBars[subBars.Count - 1].background.transform.position.y * 1.5f);

    }


    /// <summary>
    /// Destroys the entries flagged as sub-bars and, for each one, moves this bar up by a fixed
    /// multiple of its own rect height; entries not flagged are only dropped from the list.
    /// </summary>
    public void ClearSubBars() {
        foreach (var s in subBars) {
            if (s.isSubBar) {
                gameObject.transform.position =
                    new Vector3(transform.position.x,
                        transform.position.y + ((RectTransform)transform).rect.height * 6.33333f -
                        ((RectTransform)transform).rect.height / 5);
                
                Destroy(s.gameObject);
            }
        }

        subBars.Clear();
    }

    public override void SetAmount(int amount, bool showWarning = true) {
        // A rise with the warning on flashes the difference; any other change stops the pulses the
        // clones hold and hides their flash fill.
        if (showWarning && amount > totalCurrentAmount) {
            FlashFill(amount - totalCurrentAmount);
        } else if (totalCurrentAmount != amount) {
            Debug.LogError("FIX");
            foreach (var sb in subBars) {
                if (sb.blinkPulseRoutine != null) {
                    sb.StopCoroutine(sb.blinkPulseRoutine);
                    sb.blinkPulseRoutine = null;
                    sb.flashFill.gameObject.SetActive(false);
                }
            }
        }
        
        totalCurrentAmount = amount;
        
        // Fills clones in order, each taking up to amountPerBar of what is left: 23 with 10 per
        // bar gives 10, 10, 3, then 0 for the rest.
        int excess = totalCurrentAmount;
        foreach (var s in subBars) {
            int cur = Mathf.Clamp(excess, 0, amountPerBar);
            s.ShakeWhileLoading();
            s.SetAmount(cur, false);
            excess -= cur;
        }
    }
    
    public override void FlashFill(int amount) {
        ShakeWhileLoading();
        foreach (var s in subBars) {
            if (s != this) {
                s.ShakeWhileLoading();
            }
            
            if (amount < s.amountPerBar) {
                s.icon.SetNativeSize();
                s.icon.transform.localScale = Vector3.one;
                
                var target = Mathf.Min(amount, amountPerBar);
                // The pulse coroutine runs on this bar while its handle is kept on the clone; ??=
                // stops a second pulse from starting while one is stored.
                s.blinkPulseRoutine ??= StartCoroutine(BlinkPulseRoutine(icon, s, s.icon.sprite, target));
                
                break;
            }
        }
    }
    
    /// <summary>
    /// Passes 1000, so a pulse starts only on a clone whose amountPerBar is above 1000; the shakes
    /// always run.
    /// </summary>
    public void Fill() {
        FlashFill(1000);
    }

    /// <summary>
    /// Zeroes the total without flashing, then sets each clone to 0 again; with the warning on, 0
    /// is never a rise, so no flash starts.
    /// </summary>
    public void Empty() {
        SetAmount(0, false);
        foreach (var s in subBars) {
            s.SetAmount(0);
        }
    }

    public void SetFlashFillInactive() {
        flashFill.gameObject.SetActive(false);
    }

    public void MultiBlinkWarning(float umamiCost) {
        foreach (var s in subBars) {
            if (s == this) {
                continue;
            }

            if (umamiCost < s.amountPerBar) {
                s.BlinkWarning(umamiCost);
                    
                break;
            }
        }
    }

    public void MultiBleach(bool bleached) {
        foreach (var s in subBars) {
            s.SetBleached(bleached);
        }
    }
}
