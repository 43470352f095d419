// Stand-in for Unity's ParticleSystem (UnityEngine, 5.x API): keeps its settings and play state; nothing is emitted.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        [System.NonSerialized] private bool _stopped;
        [System.NonSerialized] private bool _played;
        [System.NonSerialized] private double _startTime = Runtime.Time;

        public float startDelay { get; set; }
        public float duration { get; set; } = 5f;
        public float startLifetime { get; set; } = 5f;
        public int maxParticles { get; set; } = 1000;
        public bool loop { get; set; } = true;
        public bool playOnAwake { get; set; } = true;

        // Plays from Play() (or from creation when playOnAwake) until Stop(), or until delay + duration +
        // lifetime have passed when not looping.
        public bool isPlaying
        {
            get
            {
                if (_stopped || !gameObject.activeInHierarchy || !(_played || playOnAwake)) return false;
                return loop || Runtime.Time - _startTime < startDelay + duration + startLifetime;
            }
        }

        public void Play()
        {
            _stopped = false;
            _played = true;
            _startTime = Runtime.Time;
        }

        public void Stop()
        {
            _stopped = true;
        }

        // Removes emitted particles: there are none to remove.
        public void Clear()
        {
        }
    }
}
