/*
 * Runs the fishing dial each frame. The fish pauses for a random time, then swings the holder to a
 * random new angle, and the catch lands once the success bar is full; UpdateTimerUI drains the
 * timer over timeoutTime.
 */
using UnityEngine;
using UnityEngine.UI;

public partial class FishingUI
{
    [System.Serializable]
    public class CatchDifficulty { public float dartAnglesRandomChange; }

    public Transform heightTransform;
    public Canvas weaponWheelCanvas;
    public Image timerFill;
    float fishDartRandomizeChance;

    // Each frame: clear the bars' physics, aim at the input, dart the fish around the ring, land it once the success bar is full
    public void ResetPhysicsBars()
    {
        playerBarRB.velocity = targetFishRB.velocity = Vector2.zero;
        // Past the timeout UpdateSuccess keeps the target on the fish
        if (Time.time <= gameTimeStarted + timeoutTime) fishTargetAngle = Mathf.Repeat(Vector2.SignedAngle(Vector2.up, targetCircle.rectTransform.up), 360f);
        currentWaitTime -= Time.deltaTime;
        if (!darting && currentWaitTime <= 0f)
        {
            darting = true;
            // The offset is minAngleChange to minAngleChange*(2+fishDartRandomizeChance) degrees
            // either way; e.g. from 350 with 30 and 0, a roll of +40 lands on 30.
            fishTempAngle = Mathf.Repeat(fishDartAngle + Random.Range(minAngleChange, minAngleChange * (2f + fishDartRandomizeChance)) * (Random.value < 0.5f ? -1f : 1f), 360f);
            currentFishVisualSpeed = Random.Range(minMaxFishForce.x, minMaxFishForce.y) * fishAccuracy * 30f;
        }
        if (darting)
        {
            float step = currentFishVisualSpeed * Time.deltaTime / (Mathf.Abs(Mathf.DeltaAngle(fishDartAngle, fishTargetAngle)) < 5f ? touchingFishDrag : 1f);
            float delta = Mathf.DeltaAngle(fishDartAngle, fishTempAngle);
            // Clamping to step stops it overshooting, and DeltaAngle turns the short way round, so
            // 350 toward 30 moves up through 0.
            fishDartAngle = Mathf.Repeat(fishDartAngle + Mathf.Clamp(delta, -step, step), 360f);
            if (Mathf.Abs(delta) <= step)
            {
                darting = false;
                // E.g. fishAccuracy 1.5 gives a pause of 1 to 3 seconds.
                currentWaitTime = Random.Range(0.5f, 1.5f) / fishAccuracy * 3f;
            }
        }
        currentFishHolderAngle = fishDartAngle;
        theFishHolder.localEulerAngles = new Vector3(0f, 0f, fishDartAngle);
        if (fishingInProgress && currentSuccessPercentage >= 100f)
        {
            state = STATE.Success;
            fishedEntity.FishFightSuccess();
        }
    }

    public void UpdateTimerUI()
    {
        // Drains from 1 to 0 over timeoutTime, e.g. 0.5 at 15 of 30 seconds; before a fight starts
        // it stays full.
        if (timerFill) timerFill.fillAmount = fishingInProgress && gameTimeStarted > 0f ? 1f - (Time.time - gameTimeStarted) / timeoutTime : 1f;
    }
}
