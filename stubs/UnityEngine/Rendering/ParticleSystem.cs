// Stand-in for the Unity engine (headless): ParticleSystem and ParticleSystemRenderer.
namespace UnityEngine
{
    /// <summary>
    /// Emits nothing visible; keeps a timeline so that IsAlive/isPlaying answer plausibly:
    /// a played system lives while playing (forever if loop, else for duration) plus
    /// startLifetime, and Emit keeps it alive for startLifetime (scaled time).
    /// </summary>
    [RequireComponent(typeof(ParticleSystemRenderer))]
    public class ParticleSystem : Component
    {
        public float startSize = 1f;
        public float startSpeed = 5f;
        public float startRotation;
        public float startLifetime = 5f;
        public Color startColor = Color.white;
        public float duration = 5f;
        public bool loop = true;
        public bool playOnAwake = true;

        private bool _playing;
        private bool _started;
        private float _playStart;
        private float _aliveUntil = float.NegativeInfinity;

        /// <summary>Particles emitted so far (Emit counts), for tests.</summary>
        public int emittedCount { get; private set; }

        private void StartOnce()
        {
            if (_started) return;
            _started = true;
            if (playOnAwake) Play();
        }

        public bool isPlaying
        {
            get
            {
                StartOnce();
                if (_playing && !loop && Time.time - _playStart >= duration)
                {
                    _playing = false;
                    _aliveUntil = Mathf.Max(_aliveUntil, _playStart + duration + startLifetime);
                }
                return _playing;
            }
        }

        public void Play() { _started = true; _playing = true; _playStart = Time.time; }

        public void Stop()
        {
            StartOnce();
            if (isPlaying) _aliveUntil = Mathf.Max(_aliveUntil, Time.time + startLifetime);
            _playing = false;
        }

        public void Emit(int count)
        {
            StartOnce();
            emittedCount += count;
            _aliveUntil = Mathf.Max(_aliveUntil, Time.time + startLifetime);
        }

        public bool IsAlive() { return isPlaying || Time.time < _aliveUntil; }
    }

    public class ParticleSystemRenderer : Renderer { }
}
