/*
 * Every frame, including in edit mode, redraws a line through the point transforms. Pressing F
 * removes the attached grapple point together with its parent floater.
 */
using UnityEngine;

[ExecuteAlways]
public class FishingReel : MonoBehaviour
{
    public LineRenderer lineRenderer;
    public Transform[] pointTFs;

    public GrapplePointEntity grapplePoint;

    public void Update()
    {
        VisualLine oldLine = lineRenderer.gameObject.EnsureComponent<VisualLine>();
        oldLine.ReserveIndividualPoints(pointTFs.Length);
        oldLine.PopulateLine(pointTFs);

        if (Input.GetKeyDown(KeyCode.F) && grapplePoint != null)
            DropGrapplePoint();
    }

    public void DropGrapplePoint()
    {
        Destroy(grapplePoint.gameObject);
        // Clearing the reference stops later F presses from trying to drop it again.
        grapplePoint = null;
        BanterMaster.instance.SayBanterNearPoint("Firth/GenDialogue/ReelPoint", transform.position);
        Destroy(GetComponentInParent<FriendlyGrapplePointFloater>().gameObject);
    }
}
