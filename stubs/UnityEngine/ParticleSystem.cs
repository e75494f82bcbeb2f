// Stand-in for Unity's ParticleSystem: nothing is emitted or drawn; Play starts a run of `duration` game
// seconds during which isPlaying is true.
namespace UnityEngine {
    public class ParticleSystem : Component {
        public float duration = 5f;
        private float stopTime;

        public bool isPlaying {
            get { return Time.time < stopTime; }
        }

        public void Play() {
            stopTime = Time.time + duration;
        }
    }
}
