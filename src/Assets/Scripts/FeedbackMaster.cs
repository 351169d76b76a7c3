/*
 * Finds a feedback by name, spawns its effect at a point under a parent and plays its sound. Hit
 * events use the target's transform and position; with no target they use the contact point and no
 * parent.
 */
using System.Collections.Generic;
using UnityEngine;

//Plays the named feedbacks (an effect and a sound) that the game asks for
public class FeedbackMaster : MonoBehaviour
{
    [System.Serializable]
    public class Feedback
    {
        public string name;
        public GameObject effect;
        public string sound;
    }

    public static FeedbackMaster instance;
    public List<Feedback> feedbacks = new List<Feedback>();

    public void Awake()
    {
        instance = this;
    }

    public void GenericFeedback(string feedbackName, HitEvent e)
    {
        PlayFeedback(feedbackName, e.target != null ? e.target.transform : null, e.target != null ? e.target.transform.position : e.contactPoint);
    }

    public void GenericFeedbackEffect(string feedbackName, Transform at)
    {
        PlayFeedback(feedbackName, at, at.position);
    }

    public void PlayFeedback(string feedbackName, Transform parent, Vector3 point)
    {
        // The first feedback with a matching name wins, and an unknown name does nothing.
        Feedback feedback = feedbacks.Find(f => f.name == feedbackName);
        if (feedback == null)
            return;
        if (feedback.effect != null)
            Instantiate(feedback.effect, point, Quaternion.identity, parent);
        if (!string.IsNullOrEmpty(feedback.sound))
            AudioManager.PlayOneShot(feedback.sound, parent != null ? parent.gameObject : gameObject);
    }
}
