using UnityEngine;

// The main body of the navmesh: enemies check they can still reach it before leaving the mesh
public class NavmeshFormation : MonoBehaviour
{
    public static NavmeshFormation instance;

    public void Awake()
    {
        instance = this;
    }
}
