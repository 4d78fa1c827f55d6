// Stand-in for UnityEngine.LineRenderer and TrailRenderer: a line's points, colours and widths, and a trail's settings.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class LineRenderer : Renderer
    {
        // A new line has two points, as in Unity.
        [SerializeField] private List<Vector3> m_Positions = new List<Vector3> { new Vector3(0f, 0f, 0f), new Vector3(0f, 0f, 1f) };
        [SerializeField] private Color m_StartColor = Color.white;
        [SerializeField] private Color m_EndColor = Color.white;
        [SerializeField] private float m_StartWidth = 1f;
        [SerializeField] private float m_EndWidth = 1f;
        [SerializeField] private bool m_UseWorldSpace = true;

        public int positionCount
        {
            get { return m_Positions.Count; }
            set
            {
                if (value < 0) value = 0;
                while (m_Positions.Count > value) m_Positions.RemoveAt(m_Positions.Count - 1);
                while (m_Positions.Count < value) m_Positions.Add(new Vector3(0f, 0f, 0f));
            }
        }

        public void SetPosition(int index, Vector3 position)
        {
            if (index < 0 || index >= m_Positions.Count)
            {
                Debug.LogError("LineRenderer.SetPosition index out of bounds!");
                return;
            }
            m_Positions[index] = position;
        }

        public Vector3 GetPosition(int index)
        {
            if (index < 0 || index >= m_Positions.Count)
            {
                Debug.LogError("LineRenderer.GetPosition index out of bounds!");
                return new Vector3(0f, 0f, 0f);
            }
            return m_Positions[index];
        }

        // Points beyond positionCount are ignored, as in Unity.
        public void SetPositions(Vector3[] positions)
        {
            for (int i = 0; i < positions.Length && i < m_Positions.Count; i++) m_Positions[i] = positions[i];
        }

        public int GetPositions(Vector3[] positions)
        {
            int n = 0;
            for (; n < positions.Length && n < m_Positions.Count; n++) positions[n] = m_Positions[n];
            return n;
        }

        public Color startColor { get { return m_StartColor; } set { m_StartColor = value; } }

        public Color endColor { get { return m_EndColor; } set { m_EndColor = value; } }

        public float startWidth { get { return m_StartWidth; } set { m_StartWidth = value; } }

        public float endWidth { get { return m_EndWidth; } set { m_EndWidth = value; } }

        public bool useWorldSpace { get { return m_UseWorldSpace; } set { m_UseWorldSpace = value; } }
    }

    public sealed class TrailRenderer : Renderer
    {
        [SerializeField] private float m_Time = 5f;
        [SerializeField] private Color m_StartColor = Color.white;
        [SerializeField] private Color m_EndColor = Color.white;
        [SerializeField] private float m_StartWidth = 1f;
        [SerializeField] private float m_EndWidth = 1f;
        [SerializeField] private bool m_Emitting = true;

        public float time { get { return m_Time; } set { m_Time = value; } }

        public Color startColor { get { return m_StartColor; } set { m_StartColor = value; } }

        public Color endColor { get { return m_EndColor; } set { m_EndColor = value; } }

        public float startWidth { get { return m_StartWidth; } set { m_StartWidth = value; } }

        public float endWidth { get { return m_EndWidth; } set { m_EndWidth = value; } }

        public bool emitting { get { return m_Emitting; } set { m_Emitting = value; } }

        // Removes the trail's points; the stand-in keeps none, so there is nothing to remove.
        public void Clear() { }
    }
}
