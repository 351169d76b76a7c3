// Stand-in for MT Assets Ultimate LOD System (MTAssets.UltimateLODSystem.UltimateLevelOfDetail): the LOD component, referenced by the game's pivot helper only.
namespace MTAssets.UltimateLODSystem
{
    public class UltimateLevelOfDetail : UnityEngine.MonoBehaviour { }
}
