// Stand-in for UnityEngine.ParticleSystem (Unity 5.4 API): playing state and the settings the scripts change; no particles are simulated.
namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        public bool playOnAwake = true;
        public int maxParticles = 1000;
        public float gravityModifier;
        public uint randomSeed;
        public bool enableEmission = true;
        public float emissionRate = 10f;
        [EngineState] bool? played;

        public bool isPlaying { get { return played ?? playOnAwake; } }

        /// <summary>
        /// Unlike Unity, Play and Stop do not reach child particle systems.
        /// </summary>
        public void Play() { played = true; }
        public void Stop() { played = false; }
    }
}
