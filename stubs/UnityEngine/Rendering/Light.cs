// Stand-in for UnityEngine.Light and Projector: their settings only (nothing is lit or projected).
namespace UnityEngine
{
    public sealed class Light : Behaviour
    {
        public Color color = Color.white;
        public float intensity = 1f;
        public float range = 10f;
    }

    public sealed class Projector : Behaviour
    {
        public Material material;
        public bool orthographic;
        public float orthographicSize = 10f;
    }
}
