// Stand-in for Unity's UnityEngine audio (no engine here): no sound; a playing AudioSource keeps time and stops at its clip's end.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        readonly float m_Length;

        internal AudioClip(string name, float length)
        {
            this.name = name;
            m_Length = length;
        }

        /// <summary>Seconds.</summary>
        public float length => m_Length;
    }

    public class AudioBehaviour : Behaviour
    {
    }

    public sealed class AudioSource : AudioBehaviour
    {
        [SerializeField] AudioClip m_Clip;
        [SerializeField] float m_Volume = 1f;
        [SerializeField] float m_Pitch = 1f;
        [SerializeField] bool m_Mute, m_Loop;
        [SerializeField] bool m_PlayOnAwake = true;
        [SerializeField] float m_SpatialBlend;
        [SerializeField] float m_MaxDistance = 500f;
        float m_Time;
        bool m_Playing;

        public AudioClip clip { get { return m_Clip; } set { m_Clip = value; } }
        public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
        public float pitch { get { return m_Pitch; } set { m_Pitch = value; } }
        public bool mute { get { return m_Mute; } set { m_Mute = value; } }
        public bool loop { get { return m_Loop; } set { m_Loop = value; } }
        public bool playOnAwake { get { return m_PlayOnAwake; } set { m_PlayOnAwake = value; } }
        public float spatialBlend { get { return m_SpatialBlend; } set { m_SpatialBlend = Mathf.Clamp01(value); } }
        public float maxDistance { get { return m_MaxDistance; } set { m_MaxDistance = value; } }
        /// <summary>Playback position in seconds; back to 0 when stopped or finished.</summary>
        public float time { get { return m_Time; } set { m_Time = Mathf.Max(0f, value); } }
        public bool isPlaying => m_Playing;

        /// <summary>Plays from the current time; restarts if already playing. Needs a clip and an enabled, active source.</summary>
        public void Play()
        {
            if (m_Clip == null || !isActiveAndEnabled)
                return;
            if (m_Playing)
                m_Time = 0f;
            m_Playing = true;
        }

        public void Stop()
        {
            m_Playing = false;
            m_Time = 0f;
        }

        internal override void OnLiveChanged(bool on)
        {
            if (on && m_PlayOnAwake)
                Play();
            else if (!on)
                Stop();
        }

        /// <summary>Called each frame with unscaled seconds.</summary>
        internal void Advance(float dt)
        {
            if (!m_Playing)
                return;
            // A negative pitch moves the playback time forward here just as a positive one of the
            // same size does, unlike Unity, where a negative pitch plays the clip backwards.
            m_Time += dt * Mathf.Abs(m_Pitch);
            float length = m_Clip != null ? m_Clip.length : 0f;
            if (m_Time < length)
                return;
            if (m_Loop && length > 0f)
                m_Time %= length;
            else
                Stop();
        }
    }

    public sealed class AudioLowPassFilter : Behaviour
    {
        [SerializeField] float m_CutoffFrequency = 5000f;
        [SerializeField] float m_LowpassResonanceQ = 1f;

        public float cutoffFrequency { get { return m_CutoffFrequency; } set { m_CutoffFrequency = value; } }
        public float lowpassResonanceQ { get { return m_LowpassResonanceQ; } set { m_LowpassResonanceQ = value; } }
    }
}
