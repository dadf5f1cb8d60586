// Stand-in for Unity's WWW: a real HTTP GET (through the http_proxy setting) that a coroutine can wait for.
using System;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction
    {
        public string url { get; }
        public byte[] bytes { get; private set; } = new byte[0];
        public string error { get; private set; }
        readonly Task request;

        public WWW(string url)
        {
            this.url = url;
            request = Get();
        }

        async Task Get()
        {
            string proxy = Environment.GetEnvironmentVariable("http_proxy");
            var handler = new HttpClientHandler { UseProxy = true, Proxy = string.IsNullOrEmpty(proxy) ? null : new WebProxy(proxy) };
            try
            {
                using var client = new HttpClient(handler);
                using var response = await client.GetAsync(url);
                bytes = await response.Content.ReadAsByteArrayAsync();
                if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
            }
            catch (Exception e)
            {
                error = e.Message;
            }
        }

        public bool isDone => request.IsCompleted;
        // A coroutine waiting on the request holds its frame until the answer comes (10 s at most), so runs are repeatable.
        public override bool keepWaiting => !request.Wait(TimeSpan.FromSeconds(10));
        public string text => Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF');

        public Texture2D texture
        {
            get
            {
                var tex = new Texture2D(2, 2);
                tex.LoadImage(bytes);
                return tex;
            }
        }
    }
}
