// Stand-in for the Unity engine: WWW and WWWForm over real HTTP, and file:// reads.
// The setting UNITY_EXAMPLE_HOSTS (host:port, e.g. 127.0.0.1:8080) sends every request for a host ending in ".example"
// to that address over plain HTTP, with the host it named in the X-Forwarded-Host header. Without it such hosts do
// not resolve and the request ends in an error.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine {

	public sealed class WWWForm {
		internal readonly List<(string name, string value)> fields = new List<(string, string)>();
		internal readonly List<(string name, byte[] data)> files = new List<(string, byte[])>();

		public void AddField(string fieldName, string value) { fields.Add((fieldName, value)); }
		public void AddField(string fieldName, int i) { fields.Add((fieldName, i.ToString())); }
		public void AddBinaryData(string fieldName, byte[] contents) { files.Add((fieldName, contents)); }
	}

	public sealed class WWW : IDisposable {
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		internal static readonly List<WWW> pending = new List<WWW>();

		readonly Task<(byte[] body, string error)> task;
		bool disposed;

		public WWW(string url) : this(url, null) { }

		/// <summary>A GET without a form; with one, a POST of its fields and data as multipart/form-data.</summary>
		public WWW(string url, WWWForm form) {
			task = Fetch(url, form);
			lock (pending) pending.Add(this);
		}

		static async Task<(byte[], string)> Fetch(string url, WWWForm form) {
			try {
				var uri = new Uri(url);
				if (uri.IsFile) return (await File.ReadAllBytesAsync(uri.LocalPath), null);
				var request = new HttpRequestMessage(form == null ? HttpMethod.Get : HttpMethod.Post, Route(uri, out string named));
				if (named != null) request.Headers.Add("X-Forwarded-Host", named);
				if (form != null) {
					var body = new MultipartFormDataContent();
					foreach (var f in form.fields) body.Add(new StringContent(f.value), f.name);
					foreach (var f in form.files) body.Add(new ByteArrayContent(f.data), f.name, "file.dat");
					request.Content = body;
				}
				using (HttpResponseMessage response = await client.SendAsync(request)) {
					byte[] data = await response.Content.ReadAsByteArrayAsync();
					if (!response.IsSuccessStatusCode) return (data, (int)response.StatusCode + " " + response.ReasonPhrase);
					return (data, null);
				}
			} catch (Exception e) {
				return (new byte[0], e.GetBaseException().Message);
			}
		}

		static Uri Route(Uri uri, out string named) {
			named = null;
			string to = Environment.GetEnvironmentVariable("UNITY_EXAMPLE_HOSTS");
			if (string.IsNullOrEmpty(to) || !uri.Host.EndsWith(".example", StringComparison.OrdinalIgnoreCase)) return uri;
			named = uri.Host;
			string[] hostPort = to.Split(':');
			var b = new UriBuilder(uri) { Scheme = "http", Host = hostPort[0], Port = hostPort.Length > 1 ? int.Parse(hostPort[1]) : 80 };
			return b.Uri;
		}

		public bool isDone {
			get {
				if (!task.IsCompleted) return false;
				lock (pending) pending.Remove(this);
				return true;
			}
		}

		/// <summary>Null until done, and after a request that succeeded.</summary>
		public string error { get { return isDone && !disposed ? task.Result.error : null; } }
		public byte[] bytes { get { return isDone && !disposed ? task.Result.body : new byte[0]; } }
		public string text { get { return System.Text.Encoding.UTF8.GetString(bytes); } }

		public Texture2D texture {
			get {
				var t = new Texture2D(2, 2);
				t.LoadImage(bytes);
				return t;
			}
		}

		public Texture2D textureNonReadable { get { return texture; } }

		public void Dispose() {
			disposed = true;
			lock (pending) pending.Remove(this);
		}

		public static string EscapeURL(string s) { return WebUtility.UrlEncode(s); }

		/// <summary>Waits, up to that long, for a request still under way to finish.</summary>
		internal static void WaitForAny(TimeSpan limit) {
			Task[] tasks;
			lock (pending) {
				pending.RemoveAll(w => w.task.IsCompleted);
				tasks = pending.ConvertAll(w => (Task)w.task).ToArray();
			}
			if (tasks.Length > 0) Task.WaitAny(tasks, limit);
		}
	}
}
