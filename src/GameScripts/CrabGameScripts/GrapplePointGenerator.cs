/*
 * Places a grapple point at every interval-th vertex of nettingMesh. Gizmos preview these points
 * as green spheres, and Generate creates one GrapplePointEntity object for each point.
 */
using NaughtyAttributes;
using UnityEngine;

public class GrapplePointGenerator : MonoBehaviour
{
    public MeshFilter nettingMf;
    public Mesh nettingMesh;

    public int interval = 10;

    public void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        for (int i = 0; i < nettingMesh.vertexCount; i += interval)
        {
            // Vertices are local to the mesh, so they are mapped through this object's transform;
            // with interval 10, vertices 0, 10, 20 and so on are drawn.
            Gizmos.DrawSphere(transform.TransformPoint(nettingMesh.vertices[i]), 1);
        }
    }

    [Button("Generate Grapple Points")]
    public void Generate()
    {
        var vertices = nettingMesh.vertices;
        for (int i = 0; i < vertices.Length; i+=interval)
        {
            var vertex = vertices[i];
            var newObj = new GameObject();
            var glp = newObj.AddComponent<GrapplePointEntity>();
            // Parenting to nettingMf before setting localPosition puts each point at its vertex in
            // the netting's own space.
            glp.transform.parent = nettingMf.gameObject.transform;
            glp.transform.localPosition = vertex;
        }
    }

}
