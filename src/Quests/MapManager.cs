using UnityEngine;

// The world map: its patch material shows the placed areas on the map's floor
public class MapManager : MonoBehaviour
{
    public static MapManager main;
    public Material patchMaterial;
    public Renderer floor;

    public void Awake()
    {
        main = this;
    }

    public void UpdateFloorMaterial()
    {
        floor.sharedMaterial = patchMaterial;
    }
}
