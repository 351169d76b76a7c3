/*
 * ProgressEvent keeps two delegate chains, one that takes ProgressData and one that takes no
 * arguments. Invoke calls both chains with the same call.
 */
using System;
using UnityEngine;

// Hears its ProgressGoal being reached and calls its listeners, with the save's progress or without.
public class ProgressListener : MonoBehaviour
{
    public readonly ProgressEvent OnProgressResult = new ProgressEvent();

    public class ProgressEvent
    {
        Action<ProgressData> withData;
        Action plain;

        public void AddListener(Action<ProgressData> a)
        {
            withData += a;
        }

        public void AddListener(Action a)
        {
            plain += a;
        }

        public void RemoveListener(Action<ProgressData> a)
        {
            withData -= a;
        }

        public void RemoveListener(Action a)
        {
            plain -= a;
        }

        /// <summary>
        /// The listeners that take data run first, then the plain ones. If either chain is empty,
        /// it is skipped.
        /// </summary>
        public void Invoke(ProgressData data)
        {
            withData?.Invoke(data);
            plain?.Invoke();
        }
    }
}
