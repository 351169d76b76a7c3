using System;
using UnityEngine;

namespace AdvancedTerrainGrass
{
	//NOTE: you dont necessarily have to put it in the same AdvancedTerrainGrass namespace to work, but then you would have to change any other script that refers to the namespace AdvancedTerrainGrass
	[PreferBinarySerialization]
	[Serializable]
	public class DetailLayerMap
	{
		/// <summary>
		/// Serialized with whichever asset holds this map, as part of its data.
		/// </summary>
		[SerializeField]
		public byte[] mapByte; 
	}

}
