using UnityEngine;

// The status panel's flavour numbers: a sum of the player's stats shown on a scale of 1 to 7.
public static class PlayerStat {
    public static int HelperAtk7(int value) {
        return Mathf.Clamp(1 + value / 7, 1, 7);
    }
}
