// Stand-in for UnityEngine.Light: a light's colour.
namespace UnityEngine
{
    public sealed class Light : Behaviour
    {
        public Color color { get; set; } = Color.white;
    }
}
