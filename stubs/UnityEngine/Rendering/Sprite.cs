// Stand-in for UnityEngine.Sprite: a picture cut from a texture (nothing reads its texture, rect or pivot here).
namespace UnityEngine
{
    public sealed class Sprite : Object
    {
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite(); }
    }
}
