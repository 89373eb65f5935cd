// Stand-in for the game engine (UnityEngine.Experimental.Networking): UnityWebRequest doing a real GET; written for this project's callers.
// The setting WEBREQUEST_HOST=NAME=HOST:PORT (an environment variable) sends the requests for the host
// name NAME to HOST:PORT, a server on this machine; without it a request goes where its URL says.
using System;
using System.Net.Http;
using System.Text;

namespace UnityEngine.Experimental.Networking
{
    public class DownloadHandler
    {
        public byte[] data { get; internal set; }
        public string text { get { return data == null ? null : Encoding.UTF8.GetString(data); } }
    }

    public class UnityWebRequest : IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(20) };
        string url;

        public DownloadHandler downloadHandler { get; } = new DownloadHandler();
        public string error { get; private set; }
        // A network failure (no answer); an HTTP error status is not one.
        public bool isError { get { return error != null; } }
        /// <summary>The answer's HTTP status (200, 404, ...); 0 without an answer.</summary>
        public long responseCode { get; private set; }

        public static UnityWebRequest Get(string uri) { return new UnityWebRequest { url = Redirect(uri) }; }

        static string Redirect(string uri)
        {
            var setting = (Environment.GetEnvironmentVariable("WEBREQUEST_HOST") ?? "").Split('=', 2);
            var target = new UriBuilder(uri);
            if (setting.Length < 2 || !string.Equals(target.Host, setting[0], StringComparison.OrdinalIgnoreCase)) return uri;
            var to = new Uri("http://" + setting[1]);
            target.Host = to.Host;
            target.Port = to.Port;
            return target.Uri.ToString();
        }

        /// <summary>Does the request. It takes no time on the engine's simulated clock: the operation is done when returned.</summary>
        public AsyncOperation Send()
        {
            try
            {
                using (var response = client.GetAsync(url).GetAwaiter().GetResult())
                {
                    responseCode = (long)response.StatusCode;
                    downloadHandler.data = response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
                }
            }
            catch (Exception e) { error = e.Message; }
            return new AsyncOperation();
        }

        /// <summary>Lets go of the downloaded data.</summary>
        public void Dispose() { downloadHandler.data = null; }
    }
}
