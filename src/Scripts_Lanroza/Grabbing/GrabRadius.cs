/*
 * Each frame, rebuilds the list of entities whose colliders, triggers included, lie within radius,
 * skipping the player. The nearest entity flagged interactable becomes closestInteractable.
 */
using System.Collections.Generic;
using UnityEngine;

public class GrabRadius : MonoBehaviour
{
	[SerializeField]
	public List<InteractableEntity> _interactablesInRadius;

	[HideInInspector]
	public Player player;

	public InteractableEntity closestInteractable;

	public float radius;

	// Lists the interactable entities within the radius; the closest one that is interactable is the one in reach
	public void Update()
	{
		_interactablesInRadius.Clear();
		closestInteractable = null;
		foreach (Collider c in Physics.OverlapSphere(transform.position, radius, Physics.AllLayers, QueryTriggerInteraction.Collide))
		{
			InteractableEntity entity = c.GetComponentInParent<InteractableEntity>();
			// Several colliders can share one parent entity, so Contains keeps each entity listed
			// once. Entities that are not interactable are still listed but never chosen.
			if (entity == null || entity == player || _interactablesInRadius.Contains(entity))
				continue;
			_interactablesInRadius.Add(entity);
			if (entity.interactable && (closestInteractable == null || Vector3.Distance(transform.position, entity.transform.position) < Vector3.Distance(transform.position, closestInteractable.transform.position)))
				closestInteractable = entity;
		}
	}
}
