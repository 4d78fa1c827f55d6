// Stand-in for UnityEngine.Networking.UnityWebRequest: really reads the address (http/https through HttpClient, file:// and plain paths from disk), synchronously inside SendWebRequest.
using System;
using System.IO;
using System.Net.Http;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        /// <summary>
        /// Every request here gives up after 30 seconds, unlike Unity, whose
        /// UnityWebRequest.timeout defaults to 0, meaning no limit.
        /// </summary>
        private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

        private readonly string address;

        internal UnityWebRequest(string url, DownloadHandler downloadHandler)
        {
            address = url;
            this.downloadHandler = downloadHandler;
        }

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest(uri, new DownloadHandler());
        }

        public DownloadHandler downloadHandler { get; private set; }
        public string error { get; private set; }
        public bool isNetworkError { get; private set; }
        public bool isHttpError { get; private set; }

        // The whole answer is in before this returns, so a coroutine yielding on it goes on in the same frame.
        public AsyncOperation SendWebRequest()
        {
            try
            {
                if (address.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || address.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
                {
                    using (HttpResponseMessage response = client.Send(new HttpRequestMessage(HttpMethod.Get, address)))
                    using (MemoryStream body = new MemoryStream())
                    {
                        response.Content.ReadAsStream().CopyTo(body);
                        downloadHandler.Receive(body.ToArray());
                        if (!response.IsSuccessStatusCode)
                        {
                            isHttpError = true;
                            error = "HTTP/1.1 " + (int)response.StatusCode + " " + response.ReasonPhrase;
                        }
                    }
                }
                else
                {
                    string path = address.StartsWith("file:", StringComparison.OrdinalIgnoreCase) ? new Uri(address).LocalPath : address;
                    downloadHandler.Receive(File.ReadAllBytes(path));
                }
            }
            catch (Exception e)
            {
                isNetworkError = true;
                error = e.Message;
            }
            return new AsyncOperation { isDone = true };
        }

        /// <summary>
        /// Frees nothing in this stub; Unity's Dispose releases the request's native resources.
        /// </summary>
        public void Dispose() { }
    }
}
