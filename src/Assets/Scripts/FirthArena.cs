using UnityEngine;

public class FirthArena : MonoBehaviour
{
    public Firth firth2;
    public static FirthArena instance;
    public Transform firthArenaCenter;

    public Transform[] teleportLocations;

    public void Awake()
    {
        instance = this;
    }

    public void OnDrawGizmos()
    {
#if UNITY_EDITOR
        if (CutsceneMaster.instance.timelineRuleTiles.Count > 0)
            foreach (var item in CutsceneMaster.instance.timelineRuleTiles)
            {
                UnityEditor.Handles.DrawWireDisc(item.transform.position, Vector3.up, 1f);
            }
#endif
    }
}
