// Stand-in for UnityEngine.Networking.DownloadHandler: the body a UnityWebRequest received, as bytes or UTF-8 text.
using System.Text;

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        public byte[] data { get; private set; }

        public string text
        {
            get
            {
                if (data == null) return null;
                string s = Encoding.UTF8.GetString(data);
                return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
            }
        }

        internal virtual void Receive(byte[] bytes)
        {
            data = bytes;
        }
    }
}
