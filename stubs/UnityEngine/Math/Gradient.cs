// Stand-in for UnityEngine.Gradient, GradientColorKey and GradientAlphaKey: the colour keys it was given, sorted by time.
namespace UnityEngine
{
    public struct GradientColorKey
    {
        public Color color;
        public float time;

        public GradientColorKey(Color col, float time)
        {
            color = col;
            this.time = time;
        }
    }

    // Nothing reads alpha keys back, so they are not kept.
    public struct GradientAlphaKey
    {
        public GradientAlphaKey(float alpha, float time) { }
    }

    public class Gradient
    {
        public GradientColorKey[] colorKeys { get; private set; }

        public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys)
        {
            // A stable sort, so keys sharing a time keep their given order.
            this.colorKeys = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.OrderBy(colorKeys, k => k.time));
        }
    }
}
