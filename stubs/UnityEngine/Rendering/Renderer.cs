// Stand-in for UnityEngine.Renderer, MeshRenderer and SpriteRenderer: the materials an object is drawn with (nothing is drawn).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        private Material[] m_Materials = new Material[0];
        // Materials this renderer made for itself or was given through material.
        [NonSerialized] private List<Material> instances = new List<Material>();

        public Material sharedMaterial
        {
            get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
            set
            {
                if (m_Materials.Length == 0) m_Materials = new Material[1];
                m_Materials[0] = value;
            }
        }

        // A copy of the array: changing it changes nothing until it is assigned back.
        public Material[] sharedMaterials
        {
            get { return (Material[])m_Materials.Clone(); }
            set { m_Materials = (Material[])value.Clone(); }
        }

        // The material given becomes this renderer's own (materials makes no copy of it).
        public Material material
        {
            set
            {
                sharedMaterial = value;
                if (value != null && !instances.Contains(value)) instances.Add(value);
            }
        }

        // The first access makes this renderer its own copies of the shared materials, as in Unity.
        public Material[] materials
        {
            get
            {
                for (int i = 0; i < m_Materials.Length; i++)
                {
                    if (m_Materials[i] == null || instances.Contains(m_Materials[i])) continue;
                    m_Materials[i] = new Material(m_Materials[i]);
                    instances.Add(m_Materials[i]);
                }
                return (Material[])m_Materials.Clone();
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Color color { get; set; } = Color.white;
    }
}
