/*
 * Spawns pooled bubbles forever at spawnPoint and sets their lifetime and float speed. It animates
 * each bubble's rise and scale over travelTime, then waits spawnDelay before the next.
 */
using System.Collections;
using UnityEngine;

public class BubbleSpawner : MonoBehaviour
{
	public BubbleEntity bubble;
	public Transform spawnPoint;
	public AnimationCurve travelCurve;
	public AnimationCurve scaleCurve;
	public float spawnOffset;
	public float spawnDelay;
	public float bubbleLifetime = 10.0f;
	public float bubbleFloatSpeed = 0.5f;
	public float travelTime = 1.0f;

	public void OnEnable()
	{
		StartCoroutine(Spawner());
	}

	public IEnumerator Spawner()
	{
		while (true)
		{
			BubbleEntity bubble = PooledObject.Instantiate(this.bubble.gameObject, spawnPoint.position, Quaternion.identity).GetComponent<BubbleEntity>();
			bubble.lifetime = bubbleLifetime;
			bubble.floatSpeed = bubbleFloatSpeed;
			float counter = 0;
			Vector3 startPos = bubble.transform.position;
			while (counter < travelTime)
			{
				yield return null;
				bubble.transform.position = startPos + travelCurve.Evaluate(1 - counter) * Vector3.up * spawnOffset;
				bubble.transform.localScale = scaleCurve.Evaluate(counter) * Vector3.one;
				// counter is normalised progress: with travelTime 2 and a 0.02 fixed step it gains
				// 0.01 per frame and finishes after about 100 frames.
				counter += Time.fixedDeltaTime / travelTime;
			}
			yield return new WaitForSeconds(spawnDelay);
		}
	}
}
