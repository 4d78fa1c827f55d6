// Stand-in for UnityEngine.Renderer, MeshRenderer and SpriteRenderer: the materials an object is drawn with (nothing is drawn).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField] private bool m_Enabled = true;
        [SerializeField] private Material[] m_Materials = new Material[0];
        // Materials this renderer made for itself (or was given through material/materials).
        [NonSerialized] private List<Material> instances;

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        private List<Material> Instances
        {
            get
            {
                if (instances == null) instances = new List<Material>();
                return instances;
            }
        }

        private Material[] Slots { get { return m_Materials ?? new Material[0]; } }

        public Material sharedMaterial
        {
            get { return Slots.Length > 0 ? Slots[0] : null; }
            set
            {
                Material[] m = Slots.Length > 0 ? (Material[])Slots.Clone() : new Material[1];
                m[0] = value;
                m_Materials = m;
            }
        }

        // A copy of the array: changing it changes nothing until it is assigned back.
        public Material[] sharedMaterials
        {
            get { return (Material[])Slots.Clone(); }
            set { m_Materials = value == null ? new Material[0] : (Material[])value.Clone(); }
        }

        // The first access makes this renderer its own copy of the shared material, as in Unity.
        public Material material
        {
            get
            {
                Material m = sharedMaterial;
                if (m == null) return null;
                if (!Instances.Contains(m))
                {
                    m = Instance(m);
                    sharedMaterial = m;
                }
                return m;
            }
            set
            {
                sharedMaterial = value;
                if (value != null && !Instances.Contains(value)) Instances.Add(value);
            }
        }

        public Material[] materials
        {
            get
            {
                Material[] m = (Material[])Slots.Clone();
                for (int i = 0; i < m.Length; i++)
                    if (m[i] != null && !Instances.Contains(m[i])) m[i] = Instance(m[i]);
                m_Materials = m;
                return (Material[])m.Clone();
            }
            set
            {
                sharedMaterials = value;
                foreach (Material m in Slots)
                    if (m != null && !Instances.Contains(m)) Instances.Add(m);
            }
        }

        private Material Instance(Material source)
        {
            Material copy = new Material(source);
            copy.name = source.name + " (Instance)";
            Instances.Add(copy);
            return copy;
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public sealed class SpriteRenderer : Renderer
    {
        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private Color m_Color = Color.white;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }

        public Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }
    }
}
