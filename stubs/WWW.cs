// Plain stand-in for Unity's WWW: an HTTP GET started at once, which a coroutine can yield on.
// The request goes through the proxy in WWW.Proxy when set, else the process default (http_proxy).
using System;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction
    {
        // Stand-in only: proxy URL such as "http://127.0.0.1:PORT" for requests made after it is set;
        // null means the default proxy (the http_proxy environment variable).
        public static string Proxy;

        private static HttpClient client;
        private static string clientProxy;
        private static readonly object clientLock = new object();

        private volatile bool done;
        private byte[] data;
        private Texture2D tex;

        public WWW(string url)
        {
            this.url = url;
            Task.Run(Fetch);
        }

        public string url { get; private set; }
        public string error { get; private set; }
        public byte[] bytes { get { return data ?? new byte[0]; } }

        public string text
        {
            get
            {
                if (!done || data == null) return string.Empty;
                string s = Encoding.UTF8.GetString(data);
                return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
            }
        }

        // The downloaded bytes decoded as an image (an empty 2x2 texture if they don't decode).
        public Texture2D texture
        {
            get
            {
                if (tex == null)
                {
                    tex = new Texture2D(2, 2);
                    tex.LoadImage(bytes);
                }
                return tex;
            }
        }

        public override bool keepWaiting { get { return !done; } }

        private async Task Fetch()
        {
            try
            {
                using (HttpResponseMessage response = await Client().GetAsync(url).ConfigureAwait(false))
                {
                    byte[] body = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    data = body;
                    if (!response.IsSuccessStatusCode)
                        error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                error = e.Message;
            }
            done = true;
        }

        private static HttpClient Client()
        {
            lock (clientLock)
            {
                if (client == null || clientProxy != Proxy)
                {
                    HttpClientHandler handler = new HttpClientHandler();
                    if (!string.IsNullOrEmpty(Proxy))
                    {
                        handler.Proxy = new WebProxy(Proxy);
                        handler.UseProxy = true;
                    }
                    client = new HttpClient(handler) { Timeout = TimeSpan.FromSeconds(30) };
                    clientProxy = Proxy;
                }
                return client;
            }
        }
    }
}
