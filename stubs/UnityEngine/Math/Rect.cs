// Stand-in for UnityEngine.Rect: a 2D rectangle; nothing reads one back, so it keeps nothing.
namespace UnityEngine
{
    public struct Rect
    {
        public Rect(float x, float y, float width, float height) { }
    }
}
