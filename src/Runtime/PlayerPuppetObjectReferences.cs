using System.Collections.Generic;
using UnityEngine;

// The objects of the player puppet that a cutscene hides, and the materials it hides them with.
public class PlayerPuppetObjectReferences : MonoBehaviour
{
	public static PlayerPuppetObjectReferences main;
	public List<GameObject> obj = new List<GameObject>();
	public Material[] puppetMaterials;
	public Material puppetParticleMat;

	public void Awake()
	{
		main = this;
	}
}
