// Stand-in for Cinemachine 2.x (Cinemachine.PostFX): the Post Processing v2 extension of a virtual camera (profile kept in memory).
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

namespace Cinemachine.PostFX
{
    public class CinemachinePostProcessing : MonoBehaviour
    {
        public PostProcessProfile m_Profile;
    }
}
