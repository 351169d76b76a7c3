using System;
using FMODUnity;
using UnityEngine;

// The FMOD events an entity plays, with the parameter each one drives
public class FXEmitter : MonoBehaviour
{
    [Serializable]
    public class FMODParameter
    {
        public bool enable;
        public string parameterName;
    }

    [Serializable]
    public class DerigFX : FMODParameter
    {
        public bool enabled = true;
        public EventReference eventReference;
    }

    public DerigFX[] derigFX = new DerigFX[0];
    public int _currentDerigFXIndex;
}
