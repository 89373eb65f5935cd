// Stand-in for the game engine (UnityEngine.Experimental.Networking): UnityWebRequest doing a real GET; written for this project's callers.
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine.Experimental.Networking
{
    public class DownloadHandler
    {
        public byte[] data { get; internal set; }
        public string text { get { return data == null ? null : Encoding.UTF8.GetString(data); } }
    }

    public class UnityWebRequest
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(20) };
        string url;

        public DownloadHandler downloadHandler { get; } = new DownloadHandler();
        public string error { get; private set; }
        // A network failure (no answer); an HTTP error status is not one.
        public bool isError { get { return error != null; } }

        public static UnityWebRequest Get(string uri) { return new UnityWebRequest { url = uri }; }

        /// <summary>Starts the request; the returned operation is done (and can be yielded on) when it has finished.</summary>
        public AsyncOperation Send()
        {
            var task = Task.Run(async () =>
            {
                try
                {
                    using (var response = await client.GetAsync(url))
                        downloadHandler.data = await response.Content.ReadAsByteArrayAsync();
                }
                catch (Exception e) { error = e.Message; }
            });
            return new AsyncOperation { done = () => task.IsCompleted };
        }
    }
}
