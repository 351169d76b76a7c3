using UnityEngine;

public class TerrainDetector : MonoBehaviour
{
    public Terrain activeTerrain;
    public int alphamapWidth;
    public int alphamapHeight;
    public float[,,] splatmapData;
    [SerializeField] public LayerMask layerMask;

    public Terrain GetTerrainUnderPlayer()
    {
        // The ray starts 1 unit up so ground right at the feet is hit, and reaches 150 units. On a
        // miss, or a non-Terrain hit, null is returned and the previous terrain data is kept.
        Ray terrainHeightRay = new Ray(transform.position + Vector3.up, Vector3.down);
        Physics.Raycast(terrainHeightRay, out RaycastHit hit, 150, layerMask);
        
        if (hit.collider == null) return null;
        
        Terrain t = hit.transform.GetComponent<Terrain>();
        if (t == null) return null;
        //we can use this hit data to get the terrain component properly instead of having to manually set terrains
        
        activeTerrain = t;
        alphamapHeight = t.terrainData.alphamapHeight;
        alphamapWidth = t.terrainData.alphamapWidth;
        
        Vector3 splatCoord = WorldPosToSplatCoord(transform.position);
        
        // Reads one alphamap texel, so splatmapData is 1 by 1 by the number of layers.
        splatmapData = t.terrainData.GetAlphamaps((int)splatCoord.x, (int)splatCoord.y, 1, 1);
        //basically this just converts the terrain's alphamap into data we can track in this script which we'll use incoming for footsteps

        int i = GetActiveTerrainSplatIndex();
        
        return t;
    }

    public Vector3 WorldPosToSplatCoord(Vector3 worldPos)
    {
        Vector3 terrainMininmaPosition = activeTerrain.GetPosition();
        
        // Maps world position onto the alphamap. With the terrain at x 0, a size of 1000, a width
        // of 512 and worldPos.x 250, x is 128.
        int x = (int)(((worldPos.x - terrainMininmaPosition.x) / activeTerrain.terrainData.size.x) * activeTerrain.terrainData.alphamapWidth);
        int y = (int)(((worldPos.z - terrainMininmaPosition.z) / activeTerrain.terrainData.size.z) * activeTerrain.terrainData.alphamapHeight);
        
        return new Vector3(x, y, 0);
    }

    /// <summary>
    /// Returns the strongest layer at the sampled texel. A tie keeps the lower index, and all zeros
    /// return 0.
    /// </summary>
    public int GetActiveTerrainSplatIndex()
    {
        int activeIndex = 0;
        float largestOpacity = 0;
        for (int i = 0; i < splatmapData.GetLength(2); i++)
        {
            if (splatmapData[0,0,i] > largestOpacity)
            {
                activeIndex = i;
                largestOpacity = splatmapData[0,0,i];
            }
        }

        return activeIndex;
    }
}
