// Stand-in for the Unity engine (UnityEngine.Video): VideoPlayer, VideoClip, VideoRenderMode, VideoSource — plain, in-memory playback clock, no decoding.
namespace UnityEngine.Video
{
    public enum VideoRenderMode { CameraFarPlane, CameraNearPlane, RenderTexture, MaterialOverride, APIOnly }
    public enum VideoSource { VideoClip, Url }

    public sealed class VideoClip : Object
    {
        // Unity reads these from the asset; here they are set by whoever makes the clip.
        public double length { get; set; }
    }

    public sealed class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);
        public delegate void ErrorEventHandler(VideoPlayer source, string message);
        public event EventHandler prepareCompleted, loopPointReached, started;
        public event ErrorEventHandler errorReceived;

        VideoClip m_Clip;
        string m_Url = "";
        /// <summary>
        /// Playing and pausing are tracked only in these fields; Unity's VideoPlayer also exposes
        /// them as isPlaying and isPaused, along with frame and frameCount, which this stub lacks.
        /// </summary>
        bool m_Preparing, m_Prepared, m_Playing, m_Paused, m_Hooked, m_AwakePending;

        public VideoSource source { get; set; } = VideoSource.VideoClip;
        public VideoClip clip { get => m_Clip; set { if (m_Clip != value) Unload(); m_Clip = value; } }
        public string url { get => m_Url; set { if (m_Url != value) Unload(); m_Url = value ?? ""; } }
        public bool playOnAwake { get; set; } = true;
        public bool isLooping { get; set; }
        public float playbackSpeed { get; set; } = 1f;
        public VideoRenderMode renderMode { get; set; } = VideoRenderMode.MaterialOverride;
        public float targetCameraAlpha { get; set; } = 1f;
        public double time { get; set; }
        public bool isPrepared => m_Prepared;
        // A URL video cannot be read here, so its length is 0.
        public double length => source == VideoSource.VideoClip && m_Clip != null ? m_Clip.length : 0.0;

        void Unload() { m_Prepared = m_Preparing = m_Playing = m_Paused = false; time = 0; }

        internal override void StandInAttached()
        {
            prepareCompleted = loopPointReached = started = null; errorReceived = null;
            m_Hooked = m_Playing = m_Paused = m_Prepared = m_Preparing = false;
            m_AwakePending = true;   // Awake: plays on the first frame its object is live, if playOnAwake
            Hook();
        }
        internal override void StandInDestroyed() => Unhook();
        void Hook() { if (!m_Hooked) { m_Hooked = true; Engine.BeforeUpdate += Tick; } }
        void Unhook() { if (m_Hooked) { m_Hooked = false; Engine.BeforeUpdate -= Tick; } }

        // Preparing takes one frame, as loading is asynchronous in Unity.
        public void Prepare() { if (!m_Prepared) { m_Preparing = true; Hook(); } }
        public void Play() { Prepare(); m_Playing = true; m_Paused = false; Hook(); }
        public void Pause() { Prepare(); m_Playing = false; m_Paused = true; }
        public void Stop() { m_Playing = m_Paused = m_Prepared = m_Preparing = false; time = 0; }

        void Tick()
        {
            if (!this) { Unhook(); return; }
            if (!isActiveAndEnabled) return;
            if (m_AwakePending) { m_AwakePending = false; if (playOnAwake) Play(); }
            if (m_Preparing)
            {
                m_Preparing = false;
                bool hasSource = source == VideoSource.VideoClip ? m_Clip != null : m_Url.Length > 0;
                if (!hasSource) { m_Playing = m_Paused = false; errorReceived?.Invoke(this, "VideoPlayer has no clip or URL to play."); }
                else
                {
                    m_Prepared = true;
                    prepareCompleted?.Invoke(this);
                    if (m_Playing) { started?.Invoke(this); return; }
                }
            }
            if (m_Playing && m_Prepared)
            {
                time += Time.deltaTime * playbackSpeed;
                if (time >= length)
                {
                    if (isLooping) time = length > 0 ? time % length : 0;
                    else { time = length; m_Playing = false; }
                    loopPointReached?.Invoke(this);
                }
            }
            if (!m_Playing && !m_Preparing) Unhook();
        }
    }
}
