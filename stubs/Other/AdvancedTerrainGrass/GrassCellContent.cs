// Stand-in for Advanced Terrain Grass (AdvancedTerrainGrass.GrassCellContent): a grass cell's content record, held by the game's terrain definitions; nothing of it is read.
namespace AdvancedTerrainGrass
{
    [System.Serializable]
    public class GrassCellContent { }
}
