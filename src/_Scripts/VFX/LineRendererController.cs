/*
 * Keeps a world-space LineRenderer's points on a set of transforms every frame, including in edit
 * mode. Point i follows targets[i].
 */
using UnityEngine;

[ExecuteInEditMode]
public class LineRendererController : MonoBehaviour
{
    [SerializeField]
    public LineRenderer lr;
    [SerializeField]
    public Transform[] targets;


    // Use this for initialization
    public void Awake()
    {
        lr.useWorldSpace = true;
    }

    // Update is called once per frame
    public void Update()
    {
        for (int i = 0; i < targets.Length; i++)
        {
            // A null target leaves point i at its last position.
            if (targets[i] != null)
            {
                lr.SetPosition(i, targets[i].position);
            }

        }
    }
}
