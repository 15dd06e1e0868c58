// Stand-in for the game's three web services (the score server, the tuning server and the
// spreadsheet web service): one HTTP listener on 127.0.0.1. A request goes by the last part of its
// path: the score pages (SendHighScores.php, ...) and the tuning pages (WeaponGet.php, ...) by name,
// any other path to the spreadsheet service. What the services are sent is kept in memory until Stop.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Servers {
	public static class LocalServers {
		static HttpListener listener;
		static Thread loop;

		public static int Port { get; private set; }
		public static string BaseUrl { get { return "http://127.0.0.1:" + Port + "/"; } }
		// For ScoreFramework.rootURL.
		public static string ScoreUrl { get { return BaseUrl + "Scores/"; } }
		// For UnityDataConnector.webServiceUrl.
		public static string SheetsUrl { get { return BaseUrl + "Sheets"; } }
		// For the GAME_HOSTS setting: the fixed host names of the game's URLs sent to this listener.
		public static string GameHosts { get { return "tuning-server.example=127.0.0.1:" + Port + ",scores.example=127.0.0.1:" + Port; } }
		// The spreadsheet service's password; empty accepts any pass.
		public static string SheetsPassword = string.Empty;

		// Starts the services with empty storage on the port (0 = a free one); returns the base URL.
		public static string Start(int port = 0) {
			Stop();
			if (port == 0) {
				var probe = new TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				port = ((IPEndPoint)probe.LocalEndpoint).Port;
				probe.Stop();
			}
			ScoreServer.Reset();
			SheetsServer.Reset();
			var started = new HttpListener();
			started.Prefixes.Add("http://127.0.0.1:" + port + "/");
			started.Start();
			listener = started;
			Port = port;
			loop = new Thread(() => Serve(started)) { IsBackground = true, Name = "LocalServers" };
			loop.Start();
			return BaseUrl;
		}

		public static void Stop() {
			if (listener == null) return;
			listener.Close();
			loop.Join();
			listener = null;
			loop = null;
		}

		static void Serve(HttpListener from) {
			while (true) {
				HttpListenerContext context;
				try {
					context = from.GetContext();
				} catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException || e is InvalidOperationException) {
					return;
				}
				Handle(context);
			}
		}

		static void Handle(HttpListenerContext context) {
			int status = 200;
			string reply;
			try {
				string raw = context.Request.RawUrl;
				int query = raw.IndexOf('?');
				string path = query < 0 ? raw : raw.Substring(0, query);
				Dictionary<string, string> fields = ParseForm(query < 0 ? "" : raw.Substring(query + 1));
				if (context.Request.HasEntityBody) {
					using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8)) {
						foreach (KeyValuePair<string, string> field in ParseForm(reader.ReadToEnd())) fields[field.Key] = field.Value;
					}
				}
				string page = path.Substring(path.LastIndexOf('/') + 1);
				reply = ScoreServer.Answer(page, fields) ?? TuningServer.Answer(page, fields);
				if (reply == null && !page.EndsWith(".php")) reply = SheetsServer.Answer(fields);
				if (reply == null) {
					status = 404;
					reply = "No page " + path;
				}
			} catch (Exception e) {
				status = 500;
				reply = e.Message;
			}
			byte[] body = Encoding.UTF8.GetBytes(reply);
			context.Response.StatusCode = status;
			context.Response.ContentType = "text/plain; charset=utf-8";
			context.Response.ContentLength64 = body.Length;
			context.Response.OutputStream.Write(body, 0, body.Length);
			context.Response.Close();
		}

		// Form or query text; a field sent twice keeps its last value (as PHP does).
		static Dictionary<string, string> ParseForm(string text) {
			var fields = new Dictionary<string, string>();
			foreach (string part in text.Split('&')) {
				if (part.Length == 0) continue;
				int eq = part.IndexOf('=');
				fields[WebUtility.UrlDecode(eq < 0 ? part : part.Substring(0, eq))] = eq < 0 ? "" : WebUtility.UrlDecode(part.Substring(eq + 1));
			}
			return fields;
		}

		internal static string Field(Dictionary<string, string> fields, string name) {
			string value;
			return fields.TryGetValue(name, out value) ? value : "";
		}

		// Servers [port [sheets password]]: runs until standard input closes or Ctrl-C.
		public static void Main(string[] args) {
			if (args.Length > 1) SheetsPassword = args[1];
			Start(args.Length > 0 ? int.Parse(args[0]) : 5080);
			Console.WriteLine("Listening on " + BaseUrl);
			Console.WriteLine("ScoreFramework.rootURL = " + ScoreUrl);
			Console.WriteLine("UnityDataConnector.webServiceUrl = " + SheetsUrl);
			Console.WriteLine("GAME_HOSTS=" + GameHosts);
			var done = new ManualResetEventSlim();
			Console.CancelKeyPress += (sender, e) => { e.Cancel = true; done.Set(); };
			new Thread(() => { while (Console.In.ReadLine() != null) { } done.Set(); }) { IsBackground = true }.Start();
			done.Wait();
			Stop();
		}
	}
}
