// Stand-in for UnityEngine.Networking.DownloadHandler: the body a UnityWebRequest received, read as UTF-8 text.
using System.Text;

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        private byte[] data;

        // Without a leading byte order mark.
        public string text { get { return data == null ? null : Encoding.UTF8.GetString(data).TrimStart('\uFEFF'); } }

        internal virtual void Receive(byte[] bytes)
        {
            data = bytes;
        }
    }
}
