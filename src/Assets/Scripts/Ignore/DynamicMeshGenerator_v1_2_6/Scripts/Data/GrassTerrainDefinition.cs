using System.Collections.Generic;
using UnityEngine;

namespace AdvancedTerrainGrass  
{    
    //We hold the grassterrain definitions in a scriptable object so we can save our work and hand it off between multiple scene files as we see fit (can save this work in the project outside of terrains)

    //NOTE: you dont necessarily have to put it in the same AdvancedTerrainGrass namespace to work, but then you would have to change any other script that refers to the namespace AdvancedTerrainGrass
	[PreferBinarySerialization]
    [System.Serializable()]
    public class GrassTerrainDefinitions : ScriptableObject
    {
        /// <summary>
        /// PreferBinarySerialization saves this asset in binary rather than text, which keeps the
        /// large cell and map arrays smaller on disk.
        /// </summary>
        [Header("Serialized Grass Data")]
        public Vector3 TerrainPosition;
        //NOte at the moment we still store the density but because we generating grass data earlier on it isn't really needed
        [SerializeField]
        public List<DetailLayerMap> DensityMaps;
        public GrassCell[] Cells;
        public GrassCellContent[] CellContent;
        public int maxBucketDensity;
        public int[] LayersMaxDensity;
    }
}
