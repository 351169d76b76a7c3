/*
 * Estimates how fast this object moves in local space each frame and switches between Stopped and
 * Moving with two thresholds, starting or stopping a looping move sound at sourceSpot and
 * optionally playing one-shot start and end sounds. On disable, emitter components on sourceSpot
 * that match the move or idle loop are destroyed.
 */
using UnityEngine;
using NaughtyAttributes;
using Cinemachine;
using UnityEngine.SceneManagement;
using UnityEngine.Events;

public class MovingObjectSounds : MonoBehaviour
{
    public string startSound;
    public string endSound;
    public string moveLoop;
    public string idleLoop;


    public Transform sourceSpot;

    [ReadOnly]
    [SerializeField]
    public STATE state;
    public enum STATE
    {
        Stopped,
        Moving
    }

    public float minStartSpeed;
    public float maxStopSpeed;

    public Vector3 previousPosition;

    public int frameEnabled = 0;

    public bool playStartAndStopSounds = false;

    [ReadOnly]
    public float speed;

    public void OnEnable()
    {

    }

    /// <summary>
    /// Removes only FmodIndividualEmitter components whose eventID matches moveLoop or idleLoop.
    /// </summary>
    public void OnDisable()
    {
        Component[] emitters = sourceSpot.GetComponents(typeof(FmodIndividualEmitter));

        foreach (FmodIndividualEmitter iEmitter in emitters)
        {
            if (iEmitter.eventID == moveLoop)
            {
                Destroy(iEmitter);
            }

            if (iEmitter.eventID == idleLoop)
            {
                Destroy(iEmitter);
            }
        }
    }

    public virtual void UpdateMoving()
    {
    }

    public void Update()
    {
        // For the first two updates the previous position is reset to the current one, so the
        // speed sample there is zero; the counter then stays at 2.
        if (frameEnabled < 2)
        {
            previousPosition = transform.localPosition;
            frameEnabled++;
        }

        // Eases speed toward distance over deltaTime with t = deltaTime × 30; at 60 fps t is 0.5,
        // so a jump from 0 to a raw 10 gives 5, and at 1/30 second or longer t is clamped to 1 and
        // speed takes the raw value.
        if (Time.deltaTime > 0)
            speed = Mathf.SmoothStep(speed, Vector3.Distance(previousPosition, transform.localPosition) / Time.deltaTime, Time.deltaTime * 30);

        previousPosition = transform.localPosition;

        // With minStartSpeed above maxStopSpeed, speeds between the two keep the current state,
        // e.g. thresholds 1 and 0.5 and a speed of 0.8 change nothing.
        switch (state)
        {
            case STATE.Moving:
                {
                    if (speed < maxStopSpeed)
                    {
                        StopMoving();
                    }

                    break;
                }
            case STATE.Stopped:
                {
                    if (speed > minStartSpeed)
                    {
                        StartMoving();
                    }

                    break;
                }
        }
    }

    public void StartMoving()
    {
        state = STATE.Moving;

        if (playStartAndStopSounds == true)
            FmodManager.DoOneShot(startSound, sourceSpot.gameObject);

        FmodManager.StartLoopOneShot(moveLoop, sourceSpot.gameObject);
    }

    public void StopMoving()
    {
        state = STATE.Stopped;

        if (playStartAndStopSounds == true)
            FmodManager.DoOneShot(endSound, sourceSpot.gameObject);

        FmodManager.StopLoopOneShot(moveLoop, sourceSpot.gameObject);
    }
}
