// Stand-in for Unity's Animation Rigging package (UnityEngine.Animations.Rigging: Rig, MultiAimConstraint, TwoBoneIKConstraint)
// and UnityEngine.Animations (Axis) — plain, in-memory: weights kept, no poses solved.
using System;

namespace UnityEngine.Animations
{
    [Flags] public enum Axis { None = 0, X = 1, Y = 2, Z = 4 }
}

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
