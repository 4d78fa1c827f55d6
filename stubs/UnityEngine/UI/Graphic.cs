// Stand-in for UnityEngine.UI.Graphic and UnityEngine.CanvasRenderer: a UI element's colour and material.
namespace UnityEngine
{
    // The colour the UI multiplies a graphic's own colour by; Selectable tints it through Graphic.CrossFadeColor.
    public sealed class CanvasRenderer : Component
    {
        private Color color = Color.white;

        public void SetColor(Color c) { color = c; }

        public Color GetColor() { return color; }
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : MonoBehaviour
    {
        private static Material defaultMaterial;
        private Material m_Material;

        public Color color { get; set; } = Color.white;

        // With no material of its own a graphic draws with the default UI material, as in Unity.
        public Material material
        {
            get
            {
                if (m_Material != null) return m_Material;
                if (defaultMaterial == null) defaultMaterial = new Material(Shader.Find("UI/Default"));
                return defaultMaterial;
            }
            set { m_Material = value; }
        }

        public CanvasRenderer canvasRenderer
        {
            get
            {
                CanvasRenderer cr = GetComponent<CanvasRenderer>();
                if (cr == null) cr = gameObject.AddComponent<CanvasRenderer>();
                return cr;
            }
        }

        // The tint goes to the CanvasRenderer (graphic.color stays), at once rather than over the duration.
        public void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha)
        {
            if (!useAlpha) targetColor.a = canvasRenderer.GetColor().a;
            canvasRenderer.SetColor(targetColor);
        }
    }
}
