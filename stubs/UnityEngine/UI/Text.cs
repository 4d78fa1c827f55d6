// Stand-in for UnityEngine.UI.Text: a UI label holding its string and colour.
namespace UnityEngine.UI
{
    public class Text : Graphic
    {
        private string m_Text = string.Empty;

        // Like Unity, a null text is kept as the empty string.
        public string text
        {
            get { return m_Text; }
            set { m_Text = value ?? string.Empty; }
        }
    }
}
