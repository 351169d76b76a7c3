using UnityEngine;
using UnityEngine.AI;

// The tutorial's Kril, walked by its navigation agent (the noclip camera holds it in place)
public class TutorialKril : MonoBehaviour
{
    public static TutorialKril instance;
    public NavMeshAgent agent;

    public void Awake()
    {
        instance = this;
        agent = GetComponent<NavMeshAgent>();
    }
}
