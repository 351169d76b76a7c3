/*
 * Draws a sagging chain with a LineRenderer, also in edit mode. FixedUpdate copies the endpoint
 * positions and the end's up vector when startPoint is set, and LateUpdate rebuilds the line only
 * after such a sample exists. Point 0 sits at the start; each later point is lerped across at
 * floor height, pushed along the end's up vector and raised on a height ramp.
 */
using UnityEngine;
[ExecuteInEditMode]
public class DuchessChain : MonoBehaviour
{
    public LineRenderer lr;
    public Transform startPoint;
    public Transform endPoint;
    public int points;
    public float fullBendDistance;
    public Transform floorTransform;
    public bool fixedUpdatePassed;
    public Vector3 startPointPos, endPointPos, endPointUp;
    public void FixedUpdate()
    {
        if (startPoint)
        {
            startPointPos = startPoint.transform.position;
            endPointPos = endPoint.transform.position;
            endPointUp = endPoint.transform.up;
            fixedUpdatePassed = true;
        }
    }
    public void LateUpdate()
    {
        if (fixedUpdatePassed)
        {
            float maxDistance = (endPointPos - startPointPos).magnitude;
            float distPercent = maxDistance / fullBendDistance;
            // fullBendDistance cancels, so the ramp height is the endpoint distance over 8:
            // endpoints 16 units apart give a ramp up to 2.
            float supposedHeight = fullBendDistance / 8 * distPercent;
            Vector3[] lrPositions = new Vector3[points];
            lrPositions[0] = startPointPos;
            for (int i = 1; i < points; i++)
            {
                // Fractions are i / points, so the last point stops short of the end: with 4
                // points they are 0.25, 0.5 and 0.75. points must be at least 1.
                float num = (float)i / points;
                Vector3 worldVector = new Vector3(Mathf.Lerp(startPointPos.x, endPointPos.x, num), floorTransform.transform.position.y, Mathf.Lerp(startPointPos.z, endPointPos.z, num));
                Vector3 posForCurrBulb = Spiral(worldVector, num, maxDistance, endPointUp);
                Vector3 vector = new Vector3(posForCurrBulb.x, posForCurrBulb.y + Mathf.Lerp(0f, supposedHeight, num), posForCurrBulb.z);
                lrPositions[i] = (vector);
            }
            lr.SetPositions(lrPositions);
            Vector3 Spiral(Vector3 posForCurrBulb, float distPercent, float maxDistance, Vector3 endUp)
            {   
              // At fraction 0.5 the push is sin(0.75), about 0.68 of the up vector.
              posForCurrBulb += endUp* Mathf.Sin(distPercent * 1.5f);
              
              return posForCurrBulb;
            }
            // Rewritten every frame, so other changes to this transform's local pose do not last.
            transform.localEulerAngles = new Vector3(-90, 0, 0);
            transform.localPosition = new Vector3(0, 0, 0);
        }

    }
}
