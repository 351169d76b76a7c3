using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using static System.Linq.Enumerable;
using NaughtyAttributes;

public class OpenOceanManager : LevelManager
{
    public static OpenOceanManager _instance;
    public static OpenOceanManager instance
    {
        get
        {
            return _instance;
        }
    }
    public override void Awake()
    {
        base.Awake();
        _instance = this;
    }
    [BoxGroup("Pagurus")]
    public List<Transform> pagurusSpawnPoints;
    public static bool pagurusWillDeAggro;

    public IEnumerator TestIfOnPathRoutine()
    {
        while (true)
        {
            //Don't de-aggro Pagurus while discovery countdown is more than 100. i.e. when the player is not on a new course.
            if (FlowerController._instance.discoverCountdown > 100f)
            {
                pagurusWillDeAggro = false;
                yield return null;
                continue;
            }

            bool stillNotHit = true;

            if (stillNotHit)
            {
                Debug.Log("Closer to the path!");
            }
        
            yield return new WaitForFixedUpdate();
        }
    }
    
    public void TrySpawnPagurus()
    {
        if (Pagurus.instance.aggro || Pagurus.instance.joeMove != null) return;
    
        if (Player.instance.Underwater || Player.instance.grabTransform)
        {
            Pagurus.instance.transform.position = GetPagurusSpawnPosition();
        }
    }
    public RaycastHit pagurusSpawnHit;
    
    public Vector3 GetPagurusSpawnPosition()
    {
        // I must sort by connectedness
        pagurusSpawnPoints = pagurusSpawnPoints.OrderBy(p => p.TryGetComponent(out WorldPoint wp) && wp.connectedness != null ? wp.connectedness.Sum() : float.MaxValue).ToList();
    
        // WE LOOP
        for (int i = 0; i < pagurusSpawnPoints.Count; i++)
        {
            // UNTIL WE FIND ONE OUTSIDE THE CAMERA VIEW
            if (pagurusSpawnPoints[i].TryGetComponent(out Renderer renderer) && GeometryUtility.TestPlanesAABB(GeometryUtility.CalculateFrustumPlanes(Camera.main), renderer.bounds))
                continue;
    
            // HOORAY! WE FOUND ONE!!!
            return pagurusSpawnPoints[i].position;
        }
    
        return pagurusSpawnPoints[pagurusSpawnPoints.Count - 1].position;
    }
    
    [Button]
    public new void BakePositionsToLevelData()
    {
        #if UNITY_EDITOR

        GetLevelData();

        foreach(var point in pagurusSpawnPoints)
        {
            if (point.TryGetComponent(out WorldPoint wp) && wp.connectedness != null && wp.connectedness.Length > 0)
            {
                levelData.pagurusSpawnPoints.positions.Add(point.transform.position);
                levelData.pagurusSpawnPoints.connectedness.Add(wp.connectedness);
            }
        }
        #endif
    }
}
