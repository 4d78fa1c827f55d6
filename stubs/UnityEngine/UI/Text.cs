// Stand-in for UnityEngine.UI.Text: a UI label holding its string and colour.
namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        [SerializeField] protected string m_Text = string.Empty;

        protected Text() { }

        // Like Unity, a null text is kept as the empty string.
        public virtual string text
        {
            get { return m_Text; }
            set { m_Text = value ?? string.Empty; }
        }
    }
}
