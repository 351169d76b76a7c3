// Stand-in for Final IK (RootMotion.FinalIK.LimbIK): the limb IK component, referenced by the game but never driven.
namespace RootMotion.FinalIK
{
    public class LimbIK : UnityEngine.MonoBehaviour { }
}
