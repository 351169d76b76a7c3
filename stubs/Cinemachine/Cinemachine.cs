// Stand-in for Cinemachine 2.x (Cinemachine): virtual cameras and a brain that moves its camera to the live one, with blends.
using System.Collections.Generic;
using UnityEngine;

namespace Cinemachine
{
    public interface ICinemachineCamera
    {
    }

    public struct LensSettings
    {
    }

    public struct AxisState
    {
        public float Value;
    }

    public struct CinemachineBlendDefinition
    {
        public enum Style { Cut, EaseInOut, EaseIn, EaseOut, HardIn, HardOut, Linear }
        public Style m_Style;
        public float m_Time;
        public CinemachineBlendDefinition(Style style, float time) { m_Style = style; m_Time = time; }

        internal float Evaluate(float t)
        {
            t = Mathf.Clamp01(t);
            switch (m_Style)
            {
                case Style.Cut: return 1f;
                case Style.EaseInOut: return t * t * (3f - 2f * t);
                case Style.EaseIn: return t * t;
                case Style.EaseOut: return 1f - (1f - t) * (1f - t);
                case Style.HardIn: return t * t * t;
                case Style.HardOut: return 1f - (1f - t) * (1f - t) * (1f - t);
                default: return t;
            }
        }
    }

    public class CinemachineTargetGroup : MonoBehaviour
    {
        [System.Serializable] public struct Target { public Transform target; public float weight, radius; }
        public Target[] m_Targets = new Target[0];

        public int FindMember(Transform t) { for (int i = 0; i < m_Targets.Length; i++) if (m_Targets[i].target == t) return i; return -1; }

        public void AddMember(Transform t, float weight, float radius)
        {
            if (FindMember(t) >= 0) return;
            var list = new List<Target>(m_Targets) { new Target { target = t, weight = weight, radius = radius } };
            m_Targets = list.ToArray();
        }

        // The group sits at its members' weighted centre, as Cinemachine's does.
        void LateUpdate()
        {
            Vector3 sum = Vector3.zero; float w = 0f;
            foreach (var t in m_Targets) if (t.target != null && t.weight > 0f) { sum += t.target.position * t.weight; w += t.weight; }
            // This stub always puts the group at the weighted average of member positions and
            // ignores each member's radius. Cinemachine's default position mode instead uses the
            // centre of the members' bounding box, with the weighted average as its other mode.
            if (w > 0f) transform.position = sum / w;
        }
    }

    public abstract class CinemachineComponentBase : MonoBehaviour { }

    public class CinemachinePOV : CinemachineComponentBase
    {
        public AxisState m_HorizontalAxis, m_VerticalAxis;
    }

    public abstract class CinemachineVirtualCameraBase : MonoBehaviour, ICinemachineCamera
    {
        internal static readonly List<CinemachineVirtualCameraBase> s_Enabled = new List<CinemachineVirtualCameraBase>();
        private static int s_Stamp;
        internal int activationStamp;

        public int m_Priority = 10;
        public Transform m_LookAt, m_Follow;
        private Transform offsetFrom;
        private Vector3 followOffset;

        public int Priority { get => m_Priority; set => m_Priority = value; }
        public virtual Transform LookAt { get => m_LookAt; set => m_LookAt = value; }
        public virtual Transform Follow { get => m_Follow; set => m_Follow = value; }
        public GameObject VirtualCameraGameObject => this == null ? null : gameObject;
        // False makes the next update cut to the target instead of damping there (this stand-in has no damping).
        public virtual bool PreviousStateIsValid { get; set; } = true;

        protected virtual void OnEnable() { s_Enabled.Remove(this); s_Enabled.Add(this); activationStamp = ++s_Stamp; }
        protected virtual void OnDisable() { s_Enabled.Remove(this); }

        // Keeps the offset to Follow it had when it started following; aims at LookAt, else at a POV's axes.
        internal virtual void UpdatePose()
        {
            Transform follow = Follow;
            if (follow != null)
            {
                if (offsetFrom != follow) { offsetFrom = follow; followOffset = transform.position - follow.position; }
                transform.position = follow.position + followOffset;
            }
            Transform look = LookAt;
            CinemachinePOV pov = GetComponentInChildren<CinemachinePOV>();
            if (look != null && look.position != transform.position) transform.rotation = Quaternion.LookRotation(look.position - transform.position, Vector3.up);
            else if (pov != null) transform.rotation = Quaternion.Euler(pov.m_VerticalAxis.Value, pov.m_HorizontalAxis.Value, 0f);
        }
    }

    public class CinemachineVirtualCamera : CinemachineVirtualCameraBase
    {
        public T GetCinemachineComponent<T>() where T : CinemachineComponentBase => GetComponentInChildren<T>();
    }

    /// <summary>
    /// This stub gives the camera no orbits, rigs or orbit axes, unlike Cinemachine's free-look
    /// camera, so it follows and aims like the base class.
    /// </summary>
    public class CinemachineFreeLook : CinemachineVirtualCameraBase
    {
    }

    /// <summary>
    /// This stub mixes no child cameras, unlike Cinemachine's mixing camera, which blends its
    /// children by weight, so it acts like the base class.
    /// </summary>
    public class CinemachineMixingCamera : CinemachineVirtualCameraBase { }

    public partial class CinemachineBrain : MonoBehaviour
    {
        public CinemachineBlendDefinition m_DefaultBlend = new CinemachineBlendDefinition(CinemachineBlendDefinition.Style.EaseInOut, 2f);
        public bool m_IgnoreTimeScale;
        private CinemachineVirtualCameraBase active;
        private Vector3 blendFromPos;
        private Quaternion blendFromRot;
        private CinemachineBlendDefinition blend;
        private float blendElapsed = -1f;

        public bool IsBlending => active != null && blendElapsed >= 0f;

        private void LateUpdate() { ManualUpdate(); }

        public void ManualUpdate()
        {
            CinemachineVirtualCameraBase best = null;
            foreach (var vc in CinemachineVirtualCameraBase.s_Enabled)
                if (vc != null && vc.isActiveAndEnabled && (best == null || vc.Priority > best.Priority || (vc.Priority == best.Priority && vc.activationStamp > best.activationStamp)))
                    best = vc;
            if (best == null) { active = null; blendElapsed = -1f; return; }
            best.UpdatePose();
            if (best != active)
            {
                bool cut = active == null || m_DefaultBlend.m_Style == CinemachineBlendDefinition.Style.Cut || m_DefaultBlend.m_Time <= 0f;
                // The blend runs from the camera pose frozen at the moment of the switch, whereas
                // Cinemachine blends from the outgoing virtual camera's state as that camera keeps
                // updating during the blend.
                blendFromPos = transform.position; blendFromRot = transform.rotation;
                blend = m_DefaultBlend;
                blendElapsed = cut ? -1f : 0f;
                active = best;
                if (cut) CameraCut();
            }
            Vector3 pos = best.transform.position;
            Quaternion rot = best.transform.rotation;
            if (blendElapsed >= 0f)
            {
                blendElapsed += m_IgnoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
                float k = blend.Evaluate(blendElapsed / blend.m_Time);
                pos = Vector3.Lerp(blendFromPos, pos, k);
                rot = Quaternion.Slerp(blendFromRot, rot, k);
                if (blendElapsed >= blend.m_Time) blendElapsed = -1f;
            }
            transform.position = pos;
            transform.rotation = rot;
        }

        partial void CameraCut();
    }
}
