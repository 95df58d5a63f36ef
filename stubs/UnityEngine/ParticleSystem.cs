// Stand-in for Unity's ParticleSystem (with the Unity 5.0-5.4 properties the game sets). Nothing is
// emitted or drawn: a system keeps its settings as the code sets them; Play, Stop, Clear and Emit
// have nothing to start, stop, clear or emit.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public bool loop { get; set; } = true;
        public bool enableEmission { get; set; } = true;
        public float emissionRate { get; set; } = 10f;
        public Color startColor { get; set; } = Color.white;
        public float startSize { get; set; } = 1f;

        public void Play() { }
        public void Play(bool withChildren) { }
        public void Stop() { }
        public void Stop(bool withChildren) { }
        public void Clear() { }
        public void Emit(int count) { }
    }
}
