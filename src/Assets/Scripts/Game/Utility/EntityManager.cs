using UnityEngine;

// The scene's registry of entity-wide state; genesisDead silences the FMODEntityVariant sounds once set
public class EntityManager : MonoBehaviour
{
    static EntityManager _instance;

    public static EntityManager instance
    {
        get
        {
            return _instance != null ? _instance : _instance = new GameObject("EntityManager").AddComponent<EntityManager>();
        }
    }

    public bool genesisDead;

    public void Awake()
    {
        _instance = this;
    }
}
