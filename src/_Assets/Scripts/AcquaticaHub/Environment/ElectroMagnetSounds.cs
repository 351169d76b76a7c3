/*
 * Holds the sound event names and movement state for a magnet and plays its start and end
 * one-shots at audioSourceTF. Enabling stores the current frame number; disabling cuts the scrape
 * event off immediately.
 */
using FMOD.Studio;
using FMODUnity;
using UnityEngine;

public class ElectroMagnetSounds : MonoBehaviour
{
    public const string velocityParam = "Velocity";

    public string startSound;
    public string endSound;
    public string moveLoop;
    public string idleLoop;
    public string scrapeLoop;

    public enum STATE
    {
        Stopped,
        Moving
    }

    public STATE state;
    public float minStartSpeed;
    /// <summary>
    /// Returns audioSourceTF as is, so that field must be assigned before StartMoving or StopMoving
    /// run.
    /// </summary>
    public Transform audioSource
    {
        get
        {
            return audioSourceTF;
        }
    }

    public Transform audioSourceTF;

    public Vector3 previousPosition;

    public int frameEnabled;

    public EventInstance scrapeEvent;
    public float minScrapeSpeed;
    public float maxScrapeSpeed;

    public void OnEnable()
    {
        frameEnabled = Time.frameCount;
    }

    public void OnDisable()
    {
        scrapeEvent.stop(STOP_MODE.IMMEDIATE);
    }

    public void Update()
    {
    }

    public void StartMoving()
    {

        AudioManager.PlayOneShot(startSound, audioSource.gameObject);
    }

    public void StopMoving()
    {
        AudioManager.PlayOneShot(endSound, audioSource.gameObject);
    }
}
