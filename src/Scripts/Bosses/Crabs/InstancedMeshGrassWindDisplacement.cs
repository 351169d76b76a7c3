using UnityEngine;

// Bends the instanced grass around this object; its proxy renderer stands in for the object among the grass
public class InstancedMeshGrassWindDisplacement : MonoBehaviour
{
	public MeshRenderer proxyMeshRenderer;
}
