/*
 * Draws the stowaway weight meter: a row of slot images filled up to the carried weight, with a
 * "value / max" label, and a second row of count images that FlashRed colours from a signed
 * weight. The maximum comes from GameDataStorage.stowawayWeightMax.
 */
using FMODUnity;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using NaughtyAttributes;

public class StowawayWeightCounter : MonoBehaviour {

    public bool counters;
    public Image[] slots;
    public Image[] count;

    public Color slotColor;

    public Color slotColorRed;

    public Color activeColor;

    public Color inactiveColor;
    public TextMeshProUGUI text;
    public int stickerLimit = 4; // The most weightless (trading) stowaways worn at once

    public void OnEnable() {
        // Count images are shown only when counters is set.
        for (int i = 0; i < count.Length; i++) {
            count[i].enabled = counters;
        }
    }

    public void SetCounter(int value) {
        // Example: value 3 with five slots lights slots 0 to 2 and dims 3 and 4.
        for (int i = 0; i < slots.Length; i++) {
            slots[i].color = i < value ? activeColor : inactiveColor;
        }

        text.text = value + " / " + GameDataStorage.stowawayWeightMax;
    }

    public void FlashRed(int weight) {
        int weightCounter = GameDataStorage.stowawayWeightMax;
        // Slots within the maximum take slotColor and the rest take slotColorRed: with max 4 and
        // six slots, slots 4 and 5 turn red.
        for (int i = 0; i < slots.Length; i++) {
            if (weightCounter > 0)
                slots[i].color = slotColor;
            else
                slots[i].color = slotColorRed;
            weightCounter--;
        }
        for (int i = 0; i < count.Length; i++) {
            // Weight 0 dims every count. A positive weight colours the first weight entries red. A
            // negative weight keeps max minus its size in slotColor, so -1 with max 4 colours the
            // first three.
            if (weight == 0) {
                count[i].color = inactiveColor;

            }
            else if (weight > 0) {
                if (i < weight)
                    count[i].color = slotColorRed;
                else
                    count[i].color = inactiveColor;
            }
            else {
                if (i < GameDataStorage.stowawayWeightMax - Mathf.Abs(weight))
                    count[i].color = slotColor;
                else
                    count[i].color = inactiveColor;
            }
        }
    }

    [NaughtyAttributes.Button]
    public void ResetCounter() {
        count[0] = null;
    }

    [NaughtyAttributes.Button]
    public void DebugTestCounter() {
        // The int overload of Range excludes the top, so values run from -1 to 4.
        SetCounter(Random.Range(-1, 5));
    }
}
