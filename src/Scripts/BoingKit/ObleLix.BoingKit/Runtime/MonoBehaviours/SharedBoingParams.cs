/*
 * Asset, creatable from the menu at order 550, that holds a single Params value.
 */
using UnityEngine;

namespace BoingKit
{
    using BoingWork;

    [CreateAssetMenu(fileName = "BoingParams", menuName = "Boing Kit/Shared Boing Params", order = 550)]
    public class SharedBoingParams : ScriptableObject
    {
        public Params Params;
    }
}
