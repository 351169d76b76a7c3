using UnityEngine;

// A progress value of the current save held against a goal; its ProgressListener hears when the goal is reached.
public class ProgressGoal : MonoBehaviour
{
    public string progressID;
    public int goal;
    public bool lessThanEquals;
    bool reached;

    public bool idSuccess { get
    {
        int v = CrabFile.current.GetInt(progressID);
        return lessThanEquals ? v <= goal : v == goal;
    } }

    public T AddComponentIfNotNull<T>() where T : Component
    {
        T c = GetComponent<T>();
        return c != null ? c : gameObject.AddComponent<T>();
    }

    public void Update()
    {
        bool now = CrabFile.current != null && idSuccess;
        ProgressListener l = GetComponent<ProgressListener>();
        if (now && !reached && l != null) l.OnProgressResult.Invoke(CrabFile.current.progressData);
        reached = now;
    }
}
