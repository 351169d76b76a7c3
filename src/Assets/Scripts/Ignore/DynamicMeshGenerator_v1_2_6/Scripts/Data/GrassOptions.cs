using UnityEngine;

/*This script has all the Enums and Settings that the user can edit in the inspector*/
namespace AdvancedTerrainGrass
{
    //NOTE: you dont necessarily have to put it in the same AdvancedTerrainGrass namespace to work, but then you would have to change any other script that refers to the namespace AdvancedTerrainGrass    
    [System.Serializable()]  public enum RTSize {_256=256, _512=512, _1024=1024}; 

    /// <summary>
    /// Values are fixed explicitly so saved inspector choices keep their meaning if entries are
    /// reordered.
    /// </summary>
    [System.Serializable()] public enum GrassCameras
    {
        AllCameras = 0, 
        MainCameraOnly = 1
    }
    //The choices in rotation mode; to expand in the future
    [System.Serializable()]   public enum RotationMode
    {
        AlignedRandomYAxis = 0, 
        AlignedRandomYXAxes = 1, 
        NotAlignedRandomYAxis = 2        
    }; 
}
