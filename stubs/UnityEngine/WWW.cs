// Stand-in for UnityEngine.WWW and WWWForm: real HTTP through System.Net.Http. The request is
// made at once, in the constructor, with a 10 s timeout; as in Unity, it reads as done (isDone)
// only from the next frame on. A form makes it a POST of its fields
// (application/x-www-form-urlencoded); without one it is a GET.
// Setting: GAME_HOSTS, a comma-separated list of host=addr:port, sends requests for those host
// names to addresses on this machine (e.g. tuning-server.example=127.0.0.1:5081).
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine {
	public class WWWForm {
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
	}

	public class WWW {
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

		public byte[] bytes { get; private set; } = new byte[0];
		public string error { get; private set; }
		public bool isDone { get { return Time.frameCount != frame; } }
		public string text { get { return Encoding.UTF8.GetString(bytes); } }
		readonly int frame = Time.frameCount;

		public WWW(string url) : this(url, null) { }

		public WWW(string url, WWWForm form) {
			try {
				var request = new HttpRequestMessage(form == null ? HttpMethod.Get : HttpMethod.Post, MapHost(url));
				if (form != null) request.Content = new FormUrlEncodedContent(form.fields);
				using (HttpResponseMessage response = client.Send(request)) {
					bytes = response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
					if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			} catch (Exception e) when (e is HttpRequestException || e is TaskCanceledException || e is UriFormatException || e is InvalidOperationException || e is NotSupportedException) {
				error = e is TaskCanceledException ? "Request timeout" : e.Message;
			}
		}

		/// The URL with its host replaced by the address GAME_HOSTS gives for it, if any.
		static Uri MapHost(string url) {
			var uri = new Uri(url);
			string hosts = Environment.GetEnvironmentVariable("GAME_HOSTS");
			if (string.IsNullOrEmpty(hosts)) return uri;
			foreach (string entry in hosts.Split(',')) {
				string[] pair = entry.Split('=');
				if (pair.Length != 2 || !string.Equals(pair[0].Trim(), uri.Host, StringComparison.OrdinalIgnoreCase)) continue;
				string[] address = pair[1].Trim().Split(':');
				var mapped = new UriBuilder(uri) { Host = address[0] };
				if (address.Length > 1) mapped.Port = int.Parse(address[1]);
				return mapped.Uri;
			}
			return uri;
		}
	}
}
