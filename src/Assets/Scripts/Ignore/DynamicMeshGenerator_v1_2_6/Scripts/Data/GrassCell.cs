using System.Collections.Generic;
using UnityEngine;

namespace AdvancedTerrainGrass
{
	//NOTE: you dont necessarily have to put it in the same AdvancedTerrainGrass namespace to work, but then you would have to change any other script that refers to the namespace AdvancedTerrainGrass
	[System.Serializable()]
	public class GrassCell
	{
		public int state, index;
		public Vector3 Center;
		//These lists the indexes of the grassdata.list.  We dont hold messured grassdata because we need to account for the animation data which lives in the same datalist but
		//is not expected to be properties of any individual cell
		public List<int> CellContentIndexes;
		/// <summary>
		/// Stored apart from CellContentIndexes, so code that edits the list must update this count
		/// too.
		/// </summary>
		public int CellContentCount;
	}
}
