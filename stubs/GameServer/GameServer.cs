// Stand-in of the game's server: an HTTP server on 127.0.0.1 that answers the endpoints the game's
// code calls, in the formats their response handlers parse. Requests carry "tgl=" and the body
// encoded with the game's TGEncode; replies are plain text. Every purchase and licence endpoint
// refuses; the online endpoints (login, channels, mail, account codes, quests) answer from the
// Store. Run on its own (dotnet run --project stubs/GameServer -- PORT) it keeps one store for
// several runs of the game pointed at it with UNITY_SERVER_MAP.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using GalroVo;

namespace GameServerStandIn
{
    public class GameServer : IDisposable
    {
        readonly HttpListener listener = new HttpListener();
        readonly Dictionary<string, Func<string[], string>> endpoints = new Dictionary<string, Func<string[], string>>();
        readonly object gate = new object();
        public int Port { get; }
        public readonly Store Store = new Store();
        /// <summary>Every request as "endpoint: decoded body", in order.</summary>
        public readonly List<string> Requests = new List<string>();

        public GameServer(int port = 0)
        {
            var probe = new TcpListener(IPAddress.Loopback, port);
            probe.Start();
            Port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Store.Register(endpoints);
            endpoints["version.php"] = f => "1.0.0";
            endpoints["in_app/generate_full_ver_code.php"] = f => "full_ver_code_error";
            endpoints["in_app/verify_receipt_full_ver.php"] = f => "in_app_error";
            endpoints["in_app/save_try_to_buy.php"] = f => "save_try_to_buy_error";
            endpoints["in_app/verify_receipt_android.php"] = f => "1";
            listener.Prefixes.Add("http://127.0.0.1:" + Port + "/");
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        /// <summary>The setting that points every server name of the game at this stand-in.</summary>
        public string ServerMap { get { return "*=127.0.0.1:" + Port; } }

        void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = listener.GetContext(); } catch (Exception) { return; }
                string reply;
                int status = 200;
                try
                {
                    string body = new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd();
                    string data = body.StartsWith("tgl=") ? TGEncode.Decode(body.Substring(4)) : "";
                    string path = ctx.Request.Url.AbsolutePath;
                    Func<string[], string> handler = null;
                    string name = null;
                    foreach (var e in endpoints)
                        if (path.EndsWith("/" + e.Key) && (name == null || e.Key.Length > name.Length)) { name = e.Key; handler = e.Value; }
                    lock (gate)
                    {
                        Requests.Add((name ?? path) + ": " + data);
                        if (handler == null) { status = 404; reply = "not_found"; }
                        else reply = handler(Regex.Split(data, "` "));
                    }
                }
                catch (Exception e) { status = 500; reply = e.Message; }
                var bytes = Encoding.UTF8.GetBytes(reply);
                ctx.Response.StatusCode = status;
                ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                ctx.Response.Close();
            }
        }

        public void Dispose() { listener.Close(); }

        public static void Main(string[] args)
        {
            using (var server = new GameServer(args.Length > 0 ? int.Parse(args[0]) : 0))
            {
                Console.WriteLine("UNITY_SERVER_MAP=" + server.ServerMap);
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
