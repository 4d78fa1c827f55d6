// Stand-in for UnityEngine.Sprite: a rectangle of a texture with a pivot.
namespace UnityEngine
{
    public sealed class Sprite : Object
    {
        private Texture2D m_Texture;
        private Rect m_Rect;
        private Vector2 m_Pivot;
        private float m_PixelsPerUnit;

        private Sprite() { }

        public Texture2D texture { get { return m_Texture; } }

        public Rect rect { get { return m_Rect; } }

        // In pixels from the rect's corner, as in Unity (Create takes it normalized).
        public Vector2 pivot { get { return m_Pivot; } }

        public float pixelsPerUnit { get { return m_PixelsPerUnit; } }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return Create(texture, rect, pivot, 100f);
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            Sprite s = new Sprite();
            s.name = "";
            s.m_Texture = texture;
            s.m_Rect = rect;
            s.m_Pivot = new Vector2(rect.width * pivot.x, rect.height * pivot.y);
            s.m_PixelsPerUnit = pixelsPerUnit;
            return s;
        }
    }
}
