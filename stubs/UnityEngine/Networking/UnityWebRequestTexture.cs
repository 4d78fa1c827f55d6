// Stand-in for UnityEngine.Networking.UnityWebRequestTexture and DownloadHandlerTexture: a request whose body becomes a Texture2D.
namespace UnityEngine.Networking
{
    public static class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri)
        {
            return new UnityWebRequest(uri, new DownloadHandlerTexture());
        }
    }

    public class DownloadHandlerTexture : DownloadHandler
    {
        private Texture2D texture;

        internal override void Receive(byte[] bytes)
        {
            texture = new Texture2D(2, 2);
            texture.LoadImage(bytes);
        }

        // The received image, or null when nothing arrived.
        public static Texture2D GetContent(UnityWebRequest www)
        {
            return ((DownloadHandlerTexture)www.downloadHandler).texture;
        }
    }
}
