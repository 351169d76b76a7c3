/*
 * Ties camera zoom to an enemy's aggro: Awake finds the scene's CameraController, enters a slow 2D
 * zoom on the focus event and exits it on losing focus, with aggro recording whether a zoom is
 * running.
 */
using System.Runtime.CompilerServices;
using UnityEngine;
using NaughtyAttributes;
using UnityEngine.Events;
using DG.Tweening;


public class SlowZoomWhileAggro : MonoBehaviour 
{
	[Required]
	public Enemy enemy;
	public float zoomAmount;
	public CameraController.SlowZoomInstance zoomInstance;
	public bool aggro;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Awake()
	{
		this.LogSpam("ENEMY AWAKE");
		enemy.cameraController = FindObjectOfType<CameraController>();
		enemy.onFocusEvent += (e) => {	
			zoomInstance = enemy.cameraController.EnterSlowZoom2D(0.1f, zoomAmount, 0.25f);
			aggro = true;
		};

		enemy.onLoseFocusEvent += (e) => {
			zoomInstance.Exit(0.2f, 0.5f, false);
			aggro = false;
		};
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Update()
	{
		// This also starts the zoom when the enemy gets a target without any focus event firing.
		if (!aggro)
		{
			if (enemy.target != null)
			{
				zoomInstance = enemy.cameraController.EnterSlowZoom2D(0.1f, zoomAmount, 0.25f);
				aggro = true;
			}
		}
	}

}
