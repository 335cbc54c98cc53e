// Stands in for the game's server: a small HTTP server on 127.0.0.1 that answers every URL HttpHandle names
// (posted as a form) through Api, and serves the static files of data/files plus the resource zip built from data/zip.
// State (data/state/*.json) is loaded at start and kept in memory, so what one request changes the next one sees.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;

namespace GameServer
{
	/// <summary>One request the server saw: its path, the API name (last path segment) and the posted form.</summary>
	public class Request
	{
		public string Url;
		public string Name;
		public Dictionary<string, string> Form;
		public override string ToString() { return Url + " " + string.Join("&", Form.Keys); }
	}

	public class Server
	{
		public const string ZipName = "DRARITECRescrouseAndroid.zip";
		HttpListener listener;
		Thread thread;
		readonly object gate = new object();
		readonly List<Request> requests = new List<Request>();
		readonly Dictionary<string, string> failures = new Dictionary<string, string>();
		byte[] zip;

		public int Port { get; private set; }
		public string DataDir { get; private set; }
		/// <summary>http://127.0.0.1:port/ : the root HttpHandle's setting must hold.</summary>
		public string Root { get { return "http://127.0.0.1:" + Port + "/"; } }
		/// <summary>The state in memory: one entry per data/state/*.json file, by file name without extension.</summary>
		public Dictionary<string, JsonNode> State { get; private set; }
		public Api Api { get; private set; }

		/// <summary>A copy of the requests seen so far, oldest first.</summary>
		public List<Request> Requests { get { lock (gate) return new List<Request>(requests); } }

		public static Server Start(int port, string dataDir = null)
		{
			Server s = new Server();
			s.Port = port;
			s.DataDir = dataDir ?? FindDataDir();
			s.Reset();
			s.listener = new HttpListener();
			s.listener.Prefixes.Add(s.Root);
			s.listener.Start();
			s.thread = new Thread(s.Loop) { IsBackground = true, Name = "GameServer" };
			s.thread.Start();
			return s;
		}

		/// <summary>Reloads the state from the data folder, rebuilds the zip and forgets the requests seen.</summary>
		public void Reset()
		{
			lock (gate)
			{
				State = new Dictionary<string, JsonNode>();
				foreach (string f in Directory.GetFiles(Path.Combine(DataDir, "state"), "*.json"))
					State[Path.GetFileNameWithoutExtension(f)] = JsonNode.Parse(File.ReadAllText(f));
				zip = Blank.BuildZip(Path.Combine(DataDir, "zip"));
				requests.Clear();
				failures.Clear();
				Api = new Api(this);
			}
		}

		/// <summary>For tests: the next request to that API gets an error reply with this message.</summary>
		public void FailNext(string name, string msg)
		{
			lock (gate) failures[name] = msg;
		}

		public void Stop()
		{
			try { listener.Stop(); listener.Close(); } catch (ObjectDisposedException) { }
		}

		static string FindDataDir()
		{
			string local = Path.Combine(AppContext.BaseDirectory, "data");
			if (Directory.Exists(Path.Combine(local, "state"))) return local;
			for (DirectoryInfo d = new DirectoryInfo(Directory.GetCurrentDirectory()); d != null; d = d.Parent)
			{
				string p = Path.Combine(d.FullName, "stubs", "GameServer", "data");
				if (Directory.Exists(p)) return p;
			}
			throw new DirectoryNotFoundException("GameServer data folder not found");
		}

		void Loop()
		{
			while (listener.IsListening)
			{
				HttpListenerContext ctx;
				try { ctx = listener.GetContext(); }
				catch (Exception) { return; }
				try { Serve(ctx); }
				catch (Exception e) { Console.WriteLine("GameServer: " + e); try { ctx.Response.StatusCode = 500; ctx.Response.Close(); } catch (Exception) { } }
			}
		}

		void Serve(HttpListenerContext ctx)
		{
			string path = Uri.UnescapeDataString(ctx.Request.Url.AbsolutePath).TrimStart('/');
			string name = path.Substring(path.LastIndexOf('/') + 1);
			Dictionary<string, string> form = Forms.Read(ctx.Request);
			byte[] body;
			string type = "application/json; charset=utf-8";
			int status = 200;
			lock (gate)
			{
				requests.Add(new Request { Url = path, Name = name, Form = form });
				Console.WriteLine("GameServer: " + path + (form.Count > 0 ? " " + string.Join("&", form.Keys) : ""));
				string baseUrl = "http://" + ctx.Request.Url.Authority + "/";
				string failure;
				if (failures.TryGetValue(name, out failure))
				{
					failures.Remove(name);
					body = Encoding.UTF8.GetBytes(Api.Error(failure, "10000"));
				}
				else if (Api.Has(name))
					body = Encoding.UTF8.GetBytes(Api.Call(name, form, baseUrl));
				else if (path == ZipName)
				{
					body = zip;
					type = "application/zip";
				}
				else
				{
					string file = Path.GetFullPath(Path.Combine(DataDir, "files", path));
					if (file.StartsWith(Path.GetFullPath(Path.Combine(DataDir, "files"))) && File.Exists(file))
					{
						body = Blank.ReadFile(file);
						type = Blank.ContentType(file);
					}
					else
					{
						status = 404;
						type = "text/plain";
						body = Encoding.UTF8.GetBytes("404 Not Found: " + path);
					}
				}
			}
			ctx.Response.StatusCode = status;
			ctx.Response.ContentType = type;
			ctx.Response.ContentLength64 = body.Length;
			ctx.Response.OutputStream.Write(body, 0, body.Length);
			ctx.Response.Close();
		}
	}

	/// <summary>Reads a posted form: urlencoded or multipart body, plus the query string.</summary>
	static class Forms
	{
		public static Dictionary<string, string> Read(HttpListenerRequest req)
		{
			Dictionary<string, string> form = new Dictionary<string, string>();
			AddEncoded(form, req.Url.Query.TrimStart('?'));
			if (!req.HasEntityBody) return form;
			string body;
			using (StreamReader r = new StreamReader(req.InputStream, Encoding.UTF8)) body = r.ReadToEnd();
			string ct = req.ContentType ?? "";
			int b = ct.IndexOf("boundary=", StringComparison.OrdinalIgnoreCase);
			if (ct.StartsWith("multipart/form-data") && b >= 0)
			{
				string boundary = "--" + ct.Substring(b + 9).Trim('"');
				foreach (string part in body.Split(boundary))
				{
					int n = part.IndexOf("name=\"");
					int head = part.IndexOf("\r\n\r\n");
					if (n < 0 || head < 0) continue;
					string key = part.Substring(n + 6, part.IndexOf('"', n + 6) - n - 6);
					string value = part.Substring(head + 4);
					if (value.EndsWith("\r\n")) value = value.Substring(0, value.Length - 2);
					form[key] = value;
				}
			}
			else AddEncoded(form, body);
			return form;
		}

		static void AddEncoded(Dictionary<string, string> form, string text)
		{
			foreach (string pair in text.Split('&', StringSplitOptions.RemoveEmptyEntries))
			{
				int eq = pair.IndexOf('=');
				string k = WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq));
				form[k] = eq < 0 ? "" : WebUtility.UrlDecode(pair.Substring(eq + 1));
			}
		}
	}
}
