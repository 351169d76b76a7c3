/*
 * Recreate places an inner and an outer vertex for each segment on the XZ plane. It joins each
 * pair to the next pair with two triangles and assigns the new mesh.
 */
using UnityEngine;

// A flat ring of segments (the decoy's aggro aura), built into its MeshFilter
[RequireComponent(typeof(MeshFilter))]
public class SegmentedMesh : MonoBehaviour
{
    public int segments = 32;
    public float innerRadius = 4, outerRadius = 5;

    public void Recreate()
    {
        Vector3[] v = new Vector3[segments * 2];
        int[] t = new int[segments * 6];
        for (int i = 0; i < segments; i++)
        {
            // With 32 segments, i = 8 gives a = π/2, so the direction is (0, 0, 1).
            float a = i * Mathf.PI * 2 / segments;
            Vector3 d = new Vector3(Mathf.Cos(a), 0, Mathf.Sin(a));
            v[i * 2] = d * innerRadius;
            v[i * 2 + 1] = d * outerRadius;
            // The modulo closes the ring: with 32 segments, i = 31 gives n = 0, so the last quad
            // joins the first vertex pair.
            int n = (i + 1) % segments * 2;
            t[i * 6] = i * 2;
            t[i * 6 + 1] = n;
            t[i * 6 + 2] = i * 2 + 1;
            t[i * 6 + 3] = i * 2 + 1;
            t[i * 6 + 4] = n;
            t[i * 6 + 5] = n + 1;
        }
        Mesh mesh = new Mesh { vertices = v, triangles = t };
        mesh.RecalculateNormals();
        GetComponent<MeshFilter>().mesh = mesh;
    }
}
