// Stand-in for Unity's Animation Rigging package (UnityEngine.Animations.Rigging: Rig, MultiAimConstraint, TwoBoneIKConstraint) — plain, in-memory: weights kept, no poses solved.

namespace UnityEngine.Animations.Rigging
{
    public class Rig : MonoBehaviour
    {
        [SerializeField] float m_Weight = 1f;
        public float weight { get => m_Weight; set => m_Weight = Mathf.Clamp01(value); }
    }

    public class MultiAimConstraint : MonoBehaviour
    {
        [SerializeField] float m_Weight = 1f;
        public float weight { get => m_Weight; set => m_Weight = Mathf.Clamp01(value); }
    }

    public class TwoBoneIKConstraint : MonoBehaviour
    {
        [SerializeField] float m_Weight = 1f;
        public float weight { get => m_Weight; set => m_Weight = Mathf.Clamp01(value); }
    }
}
