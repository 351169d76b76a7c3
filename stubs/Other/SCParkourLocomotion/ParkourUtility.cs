// Stand-in for SC.ParkourLocomotion (ParkourUtility): the main camera lookup.
using UnityEngine;

namespace SC.ParkourLocomotion
{
    public static class ParkourUtility
    {
        public static Camera GetMainCamera() => Camera.main;
    }
}
