/*
 * Execute starts a strike unless waitUntilStarted is set; Update draws the line only while
 * telegraphing or while strikeTimer is above zero.
 */
using UnityEngine;

// A lightning line from this transform to its target (or parent): a thin line while telegraphing, a jagged bolt for strikeTime once executed
public class LimitedLightning : MonoBehaviour
{
	public LineRenderer line;
	public Transform target;
	public int segments = 8;
	public float jitter = 0.3f;
	public float strikeTime = 0.1f;
	public float telegraphWidth = 0.2f;
	public bool telegraphing;
	public bool waitUntilStarted;
	public float strikeTimer;

	public void Awake()
	{
		if (!line) line = GetComponent<LineRenderer>();
	}

	public void Execute()
	{
		if (waitUntilStarted) return;
		telegraphing = false;
		strikeTimer = strikeTime;
	}

	public void Update()
	{
		if (!line) return;
		// Read before the countdown, so the frame in which the timer crosses zero still draws the
		// bolt.
		bool striking = strikeTimer > 0;
		line.enabled = striking || telegraphing;
		if (!line.enabled) return;
		strikeTimer -= Time.deltaTime;
		Vector3 from = transform.position;
		// Falls back from target to parent to this transform itself, which collapses the line to a
		// point.
		Vector3 to = target ? target.position : transform.parent ? transform.parent.position : from;
		line.widthMultiplier = striking ? 1 : telegraphWidth;
		line.positionCount = segments + 1;
		for (int i = 0; i <= segments; i++)
		{
			// Endpoints stay fixed and only interior points jitter while striking; segments 8
			// gives 9 points, 7 of them jittered.
			Vector3 offset = striking && i > 0 && i < segments ? Random.insideUnitSphere * jitter : Vector3.zero;
			line.SetPosition(i, Vector3.Lerp(from, to, (float)i / segments) + offset);
		}
	}
}
