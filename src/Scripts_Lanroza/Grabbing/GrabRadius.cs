using System.Collections.Generic;
using UnityEngine;

public class GrabRadius : MonoBehaviour
{
	[SerializeField]
	public List<InteractableEntity> _interactablesInRadius;

	[HideInInspector]
	public Player player;

	public InteractableEntity closestInteractable;
}
