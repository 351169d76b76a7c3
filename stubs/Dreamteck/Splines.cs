// Stand-in for Dreamteck Splines (namespaces Dreamteck.Splines, Dreamteck.Splines.Primitives): Catmull-Rom splines through world-space points, with followers, positioners and the tube generator's length — no meshes are built.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Dreamteck.Splines
{
    [Serializable]
    public struct SplinePoint
    {
        public Vector3 position;
        public Vector3 normal;
        public float size;
    }

    public struct SplineSample
    {
        public Vector3 position, up, forward;
        public float size;
        public double percent;
        public Quaternion rotation => forward == Vector3.zero ? Quaternion.identity : Quaternion.LookRotation(forward, up);
    }

    public class SplineComputer : MonoBehaviour
    {
        const int SamplesPerSegment = 16;
        [SerializeField] SplinePoint[] points = new SplinePoint[0];
        // Length table: positions at evenly spaced percents and the running length up to each.
        [NonSerialized] Vector3[] samplePositions;
        [NonSerialized] float[] sampleLengths;

        public Vector3 EvaluatePosition(double percent) => Evaluate(percent).position;

        public SplineSample Evaluate(double percent)
        {
            percent = percent < 0 ? 0 : percent > 1 ? 1 : percent;
            var s = new SplineSample { percent = percent, up = Vector3.up, forward = Vector3.forward, size = 1f };
            int n = points.Length;
            if (n == 0) return s;
            if (n == 1) { s.position = points[0].position; s.up = points[0].normal; s.size = points[0].size; return s; }
            double t = percent * (n - 1);
            int i = Math.Min((int)t, n - 2);
            float u = (float)(t - i);
            Vector3 p1 = points[i].position, p2 = points[i + 1].position;
            Vector3 p0 = i > 0 ? points[i - 1].position : 2f * p1 - p2;
            Vector3 p3 = i + 2 < n ? points[i + 2].position : 2f * p2 - p1;
            Vector3 a = 2f * p0 - 5f * p1 + 4f * p2 - p3, b = -p0 + 3f * p1 - 3f * p2 + p3;
            s.position = 0.5f * (2f * p1 + (p2 - p0) * u + a * (u * u) + b * (u * u * u));
            Vector3 tangent = 0.5f * ((p2 - p0) + a * (2f * u) + b * (3f * u * u));
            s.forward = tangent.sqrMagnitude > 1e-12f ? tangent.normalized : (p2 - p1).normalized;
            Vector3 up = Vector3.Lerp(points[i].normal, points[i + 1].normal, u);
            s.up = up.sqrMagnitude > 1e-12f ? up.normalized : Vector3.up;
            s.size = Mathf.Lerp(points[i].size, points[i + 1].size, u);
            return s;
        }

        void BuildTable()
        {
            if (samplePositions != null) return;
            int count = Math.Max(1, (points.Length - 1) * SamplesPerSegment) + 1;
            samplePositions = new Vector3[count];
            sampleLengths = new float[count];
            for (int k = 0; k < count; k++)
            {
                samplePositions[k] = EvaluatePosition((double)k / (count - 1));
                if (k > 0) sampleLengths[k] = sampleLengths[k - 1] + Vector3.Distance(samplePositions[k - 1], samplePositions[k]);
            }
        }

        float LengthAt(double percent)
        {
            BuildTable();
            double f = Math.Clamp(percent, 0, 1) * (sampleLengths.Length - 1);
            int k = Math.Min((int)f, sampleLengths.Length - 2);
            if (k < 0) return 0f;
            return Mathf.Lerp(sampleLengths[k], sampleLengths[k + 1], (float)(f - k));
        }

        double PercentAt(float length)
        {
            BuildTable();
            int last = sampleLengths.Length - 1;
            if (last <= 0 || length <= 0f) return 0;
            if (length >= sampleLengths[last]) return 1;
            int lo = 0, hi = last;
            while (hi - lo > 1) { int mid = (lo + hi) / 2; if (sampleLengths[mid] <= length) lo = mid; else hi = mid; }
            float span = sampleLengths[hi] - sampleLengths[lo];
            double u = span > 0f ? (length - sampleLengths[lo]) / span : 0;
            return (lo + u) / last;
        }

        public float CalculateLength(double from = 0.0, double to = 1.0) => LengthAt(to) - LengthAt(from);

        // Percent reached after moving `distance` along the spline from `start` (negative goes back), kept within the spline.
        public double Travel(double start, float distance) => PercentAt(LengthAt(start) + distance);

        public float PositionToDistance(Vector3 position) => LengthAt(Project(position).percent);

        public SplineSample Project(Vector3 position, double from = 0.0, double to = 1.0)
        {
            BuildTable();
            int last = samplePositions.Length - 1;
            if (last <= 0) return Evaluate(from);
            int k0 = (int)Math.Floor(Math.Clamp(Math.Min(from, to), 0, 1) * last), k1 = (int)Math.Ceiling(Math.Clamp(Math.Max(from, to), 0, 1) * last);
            double best = k0;
            float bestDist = float.MaxValue;
            for (int k = k0; k < k1; k++)
            {
                Vector3 a = samplePositions[k], ab = samplePositions[k + 1] - a;
                float u = ab.sqrMagnitude > 0f ? Mathf.Clamp01(Vector3.Dot(position - a, ab) / ab.sqrMagnitude) : 0f;
                float d = (a + ab * u - position).sqrMagnitude;
                if (d < bestDist) { bestDist = d; best = k + u; }
            }
            return Evaluate(best / last);
        }
    }

    public class SplineFollower : MonoBehaviour
    {
        public enum FollowMode { Uniform, Time }

        public SplineComputer spline;
        public bool follow = true;
        public FollowMode followMode = FollowMode.Uniform;
        public float followSpeed = 1f;
        public float followDuration = 1f;
        double percent;

        public void SetPercent(double percent)
        {
            this.percent = Math.Clamp(percent, 0, 1);
            Apply();
        }

        void Update()
        {
            if (!follow || spline == null) return;
            // The follower stops at either end because the percent is clamped. Dreamteck's
            // follower has wrap modes such as Loop and PingPong and raises end-reached events, and
            // this stub has neither.
            percent = followMode == FollowMode.Uniform
                ? spline.Travel(percent, followSpeed * Time.deltaTime)
                : Math.Clamp(percent + (followDuration > 0f ? Math.Sign(followSpeed) * Time.deltaTime / followDuration : 1), 0, 1);
            Apply();
        }

        void Apply()
        {
            if (spline == null) return;
            var s = spline.Evaluate(percent);
            transform.position = s.position;
            transform.rotation = s.rotation;
        }
    }

    // Keeps itself on the spline at the point nearest to the target it follows.
    public class SplinePositioner : MonoBehaviour
    {
        public SplineComputer spline;
        public Transform followTarget;

        void Update()
        {
            if (spline == null || followTarget == null) return;
            var s = spline.Project(followTarget.position);
            transform.position = s.position;
            transform.rotation = s.rotation;
        }
    }

    public class TubeGenerator : MonoBehaviour
    {
        public SplineComputer spline;
        public List<double> maskPoints = new List<double>();
        public float travelLength;

        public void Rebuild()
        {
            if (spline == null) spline = GetComponent<SplineComputer>();
            travelLength = spline != null ? spline.CalculateLength() : 0f;
        }
    }
}

namespace Dreamteck.Splines.Primitives { internal static class DreamteckSplinesPrimitivesNamespace { } }
