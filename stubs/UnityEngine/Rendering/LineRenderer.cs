// Stand-in for UnityEngine.LineRenderer and TrailRenderer: a line's points, and a trail's colours.
namespace UnityEngine
{
    public sealed class LineRenderer : Renderer
    {
        // A new line has two points, as in Unity; points given beyond them are ignored.
        private Vector3[] positions = { new Vector3(0f, 0f, 0f), new Vector3(0f, 0f, 1f) };

        public Vector3 GetPosition(int index) { return positions[index]; }

        public void SetPositions(Vector3[] positions)
        {
            for (int i = 0; i < positions.Length && i < this.positions.Length; i++) this.positions[i] = positions[i];
        }
    }

    public sealed class TrailRenderer : Renderer
    {
        public Color startColor { get; set; } = Color.white;

        public Color endColor { get; set; } = Color.white;

        // Removes the trail's points; the stand-in keeps none, so there is nothing to remove.
        public void Clear() { }
    }
}
