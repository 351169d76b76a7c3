using UnityEngine;

// Holds the look effects that status effects put on entities (e.g. the hunter's vulnerable look).
public class CustomEffectsManager : MonoBehaviour
{
    [System.Serializable]
    public class EffectPrefab
    {
        public GameObject target;
    }

    public static CustomEffectsManager instance;
    public EffectPrefab hunterVulnerableEffects = new EffectPrefab();

    public void Awake()
    {
        instance = this;
    }
}
