// Stand-in for the game's server: HTTP on 127.0.0.1. It answers the pages of comuco.url_list the game requests (Api),
// and the files the game downloads under GameContext.resurl (cover.txt) from assets/ in its data folder.
// Settings: GAME_SERVER_PORT (default 8080), GAME_SERVER_DATA (default server-data under the working folder).
// The game reaches it with UNITY_EXAMPLE_HOSTS=127.0.0.1:PORT.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

public static class GameServer {
	public static void Main() {
		int port = int.Parse(Environment.GetEnvironmentVariable("GAME_SERVER_PORT") ?? "8080");
		Start(port, Environment.GetEnvironmentVariable("GAME_SERVER_DATA") ?? "server-data");
		Console.WriteLine("game server on http://127.0.0.1:" + port + "/");
		Thread.Sleep(Timeout.Infinite);
	}

	/// <summary>Serves from the data folder, one request at a time, until the listener is stopped.</summary>
	public static HttpListener Start(int port, string folder) {
		State st = State.Load(folder);
		var api = new Api(st);
		var http = new HttpListener();
		http.Prefixes.Add("http://127.0.0.1:" + port + "/");
		http.Start();
		new Thread(() => {
			while (http.IsListening) {
				HttpListenerContext c;
				try { c = http.GetContext(); } catch (Exception) { return; }
				try { Serve(c, api, st); } catch (Exception e) { Console.Error.WriteLine(e); c.Response.StatusCode = 500; }
				c.Response.Close();
			}
		}) { IsBackground = true }.Start();
		return http;
	}

	static void Serve(HttpListenerContext c, Api api, State st) {
		string path = c.Request.Url.AbsolutePath, name = path.Substring(path.LastIndexOf('/') + 1);
		byte[] body;
		if (name.EndsWith(".php")) {
			var ms = new MemoryStream();
			c.Request.InputStream.CopyTo(ms);
			body = api.Answer(name, Form(c.Request, ms.ToArray()));
			st.Save();
		} else {
			string file = Path.Combine(st.folder, "assets", name);
			body = File.Exists(file) ? File.ReadAllBytes(file) : null;
		}
		if (body == null) { c.Response.StatusCode = 404; return; }
		c.Response.ContentLength64 = body.Length;
		c.Response.OutputStream.Write(body);
	}

	/// <summary>The query's fields, and the body's: multipart/form-data (as WWWForm posts) or url-encoded.</summary>
	static Dictionary<string, byte[]> Form(HttpListenerRequest rq, byte[] body) {
		var f = new Dictionary<string, byte[]>();
		void Pairs(string q) {
			foreach (string kv in q.TrimStart('?').Split('&', StringSplitOptions.RemoveEmptyEntries)) {
				string[] p = kv.Replace('+', ' ').Split('=', 2);
				f[Uri.UnescapeDataString(p[0])] = Encoding.UTF8.GetBytes(Uri.UnescapeDataString(p.Length > 1 ? p[1] : ""));
			}
		}
		Pairs(rq.Url.Query);
		string type = rq.ContentType ?? "";
		if (type.StartsWith("application/x-www-form-urlencoded")) Pairs(Encoding.UTF8.GetString(body));
		Match b = Regex.Match(type, "boundary=\"?([^\";]+)");
		if (!b.Success) return f;
		byte[] sep = Encoding.ASCII.GetBytes("--" + b.Groups[1].Value), gap = Encoding.ASCII.GetBytes("\r\n\r\n");
		for (int at = Find(body, sep, 0), next; at >= 0; at = next) {
			int head = at + sep.Length + 2;
			if ((next = Find(body, sep, head)) < 0) break;
			int data = Find(body, gap, head);
			if (data < 0 || data + 4 > next - 2) continue;
			Match n = Regex.Match(Encoding.UTF8.GetString(body, head, data - head), "(?<![a-z*])name=\"?([^\";\r\n]+)");
			if (n.Success) f[n.Groups[1].Value] = body[(data + 4)..(next - 2)];
		}
		return f;
	}

	static int Find(byte[] a, byte[] s, int from) {
		int k = from <= a.Length ? a.AsSpan(from).IndexOf(s) : -1;
		return k < 0 ? -1 : from + k;
	}
}
