// Stand-in for Cinemachine 2.x (Cinemachine): the brain's camera-cut event (needs UnityEngine.Events).
using UnityEngine.Events;

namespace Cinemachine
{
    public partial class CinemachineBrain
    {
        [System.Serializable] public class BrainEvent : UnityEvent<CinemachineBrain> { }
        public BrainEvent m_CameraCutEvent = new BrainEvent();
        partial void CameraCut() { m_CameraCutEvent?.Invoke(this); }
    }
}
