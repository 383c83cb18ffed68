// Stand-in of Unity's WWW: a real HTTP request, finished before the next frame runs (so game time,
// which advances a fixed step per frame, does not outrun it). The setting UNITY_SERVER_MAP
// ("host=127.0.0.1:port;host2=...", or "*=127.0.0.1:port" for every other host) points the game's
// server names at a stand-in on this machine; a request to any other address that is not on this
// machine fails at once without being sent.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        readonly Task task;
        byte[] result = new byte[0];
        public string url { get; }
        public string error { get; private set; }
        public bool isDone { get { return task.IsCompleted; } }
        public float progress { get { return isDone ? 1f : 0f; } }
        public string text { get { return System.Text.Encoding.UTF8.GetString(result); } }
        public byte[] bytes { get { return result; } }
        public override bool keepWaiting { get { return !isDone; } }

        public WWW(string url) : this(url, null, null) { }
        public WWW(string url, byte[] post) : this(url, post, null) { }
        static readonly List<Task> pending = new List<Task>();

        public WWW(string url, byte[] post, Dictionary<string, string> headers)
        {
            this.url = url;
            task = Send(MapUrl(url), post, headers);
            lock (pending) pending.Add(task);
        }

        /// <summary>Lets every request in flight finish (or fail) before the frame goes on.</summary>
        internal static void Settle()
        {
            Task[] now;
            lock (pending) { now = pending.ToArray(); pending.Clear(); }
            foreach (var t in now) t.Wait(TimeSpan.FromSeconds(15));
        }

        /// <summary>Rewrites a server name to the address the setting gives; null if not allowed.</summary>
        public static string MapUrl(string url)
        {
            if (!Uri.TryCreate(url, UriKind.Absolute, out var uri)) return null;
            foreach (var pair in (Environment.GetEnvironmentVariable("UNITY_SERVER_MAP") ?? "").Split(';'))
            {
                var kv = pair.Split('=');
                string key = kv.Length == 2 ? kv[0].Trim() : null;
                if (key == uri.Host || key == uri.Authority || (key == "*" && !uri.IsLoopback))
                    return "http://" + kv[1].Trim() + uri.PathAndQuery;
            }
            return uri.IsLoopback ? url : null;
        }

        async Task Send(string mapped, byte[] post, Dictionary<string, string> headers)
        {
            await Task.Yield();
            if (mapped == null) { error = "Cannot resolve destination host"; return; }
            try
            {
                var req = new HttpRequestMessage(post == null ? HttpMethod.Get : HttpMethod.Post, mapped);
                if (post != null)
                {
                    req.Content = new ByteArrayContent(post);
                    req.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
                }
                var resp = await client.SendAsync(req);
                result = await resp.Content.ReadAsByteArrayAsync();
                if (!resp.IsSuccessStatusCode) error = (int)resp.StatusCode + " " + resp.ReasonPhrase;
            }
            catch (Exception e) { error = e.Message; }
        }

        public void Dispose() { }
    }
}
