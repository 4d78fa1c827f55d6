// Stand-in for UnityEngine.Mesh and MeshFilter: vertex and triangle arrays, and the mesh an object uses.
using System;

namespace UnityEngine
{
    public sealed class Mesh : Object
    {
        private Vector3[] m_Vertices = new Vector3[0];

        // Copies in and out, as Unity's arrays are.
        public Vector3[] vertices
        {
            get { return (Vector3[])m_Vertices.Clone(); }
            set { m_Vertices = (Vector3[])value.Clone(); }
        }

        public int[] triangles { get; set; } = new int[0];

        internal Mesh Copy()
        {
            return new Mesh { vertices = m_Vertices, triangles = (int[])triangles.Clone() };
        }
    }

    public sealed class MeshFilter : Component
    {
        private Mesh m_Mesh;
        [NonSerialized] private Mesh instance;

        public Mesh sharedMesh
        {
            get { return m_Mesh; }
            set { m_Mesh = value; }
        }

        // The first access makes this filter its own copy of the shared mesh (an empty mesh if none), as in Unity.
        public Mesh mesh
        {
            get
            {
                if (m_Mesh == null) m_Mesh = new Mesh();
                else if (!ReferenceEquals(m_Mesh, instance)) m_Mesh = m_Mesh.Copy();
                instance = m_Mesh;
                return m_Mesh;
            }
        }
    }
}
