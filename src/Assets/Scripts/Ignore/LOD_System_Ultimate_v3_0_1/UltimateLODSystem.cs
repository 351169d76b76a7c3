using UnityEngine;

namespace MTAssets.UltimateLODSystem
{
    /// <summary>
    /// Marks a Transform from a GameObject as pivot point for a Ultimate LOD instance (this instance must be on a parent GameObject).
    /// </summary>
    [AddComponentMenu("MT Assets/Ultimate LOD System/Ultimate Level Of Detail Pivot")]
    public class UltimateLevelOfDetailPivot : MonoBehaviour
    {
        /*
         * VARIABLES
         */
        // Cache
        [HideInInspector]
        /// <summary> The ultimate LOD in the parent GameObject (this GameObject) that will receive this pivot when used. </summary>
        public UltimateLevelOfDetail targetUlodToChangePivot;
    }
}
