// Stands in for the game's server API: dispatches a request by the last segment of its path to the Api method of that name.
//
// HOW TO ADD ENDPOINTS (one file per area, no need to touch this file):
//   Create Api.<Area>.cs with
//       namespace GameServer { public partial class Api {
//           public JsonNode GetSomething(Form f) { JsonObject m = Member(f); ... return data; }
//       } }
//   - Exactly that signature (public, returns JsonNode, one Form) makes an endpoint. The method name is the URL's
//     last path segment (HttpHandle's getter returns serverRoot + "api/" + that name).
//   - Return the "data" part; it is sent as {"status":true,"data":...} (LitJson shows true as "True").
//   - Fail with `throw new ApiError("message", "code")`: sent as {"status":false,"data":{"msg":...,"code":...}}.
//   - State lives in `State["<file>"]`, one node per data/state/<file>.json, loaded at start (Server.Reset reloads it).
//     Change it in place: the next request sees the change. Add your own data/state/<area>.json files for new state.
//   - Helpers here: Member(f) (the member of f["memberId"]), CharactersOf(memberId), Cell(csv, row, col), Url("path") (absolute URL of a
//     static file under data/files), NowMs(), Copy(node).
//   - Static files: put them under data/files/<path> (served at serverRoot + path); zero-length or "blank W H" .png
//     and "blank SECONDS" .wav files are served as generated blank PNG / silent WAV. Files under data/zip/ go into
//     the resource zip (same blank rule).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace GameServer
{
	public class ApiError : Exception
	{
		public readonly string Code;
		public ApiError(string msg, string code = "10000") : base(msg) { Code = code; }
	}

	/// <summary>The posted form, with typed reads.</summary>
	public class Form
	{
		public readonly Dictionary<string, string> Values;
		public Form(Dictionary<string, string> values) { Values = values; }
		public string this[string key] { get { string v; return Values.TryGetValue(key, out v) ? v : null; } }
		public bool Has(string key) { return Values.ContainsKey(key); }
		public string Str(string key) { string v = this[key]; if (v == null) throw new ApiError("missing " + key, "10002"); return v; }
		public int Int(string key) { return int.Parse(Str(key), CultureInfo.InvariantCulture); }
		public int Int(string key, int fallback) { return Has(key) ? Int(key) : fallback; }
		public long Long(string key) { return long.Parse(Str(key), CultureInfo.InvariantCulture); }
		public float Float(string key) { return float.Parse(Str(key), CultureInfo.InvariantCulture); }
	}

	public partial class Api
	{
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		readonly Server server;
		/// <summary>http://host:port/ of the current request.</summary>
		protected string BaseUrl;

		static Api()
		{
			foreach (MethodInfo m in typeof(Api).GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
			{
				ParameterInfo[] p = m.GetParameters();
				if (p.Length == 1 && p[0].ParameterType == typeof(Form) && m.ReturnType == typeof(JsonNode))
					methods[m.Name] = m;
			}
		}

		public Api(Server server) { this.server = server; }

		public Dictionary<string, JsonNode> State { get { return server.State; } }

		public bool Has(string name) { return methods.ContainsKey(name); }

		public string Call(string name, Dictionary<string, string> form, string baseUrl)
		{
			BaseUrl = baseUrl;
			JsonObject reply = new JsonObject();
			try
			{
				JsonNode data = (JsonNode)methods[name].Invoke(this, new object[] { new Form(form) });
				reply["status"] = true;
				reply["data"] = data;
			}
			catch (TargetInvocationException e) when (e.InnerException is ApiError)
			{
				ApiError err = (ApiError)e.InnerException;
				return Error(err.Message, err.Code);
			}
			return ToJson(reply);
		}

		public string Error(string msg, string code)
		{
			return ToJson(new JsonObject { ["status"] = false, ["data"] = new JsonObject { ["msg"] = msg, ["code"] = code } });
		}

		static string ToJson(JsonNode n)
		{
			return n.ToJsonString(new JsonSerializerOptions { Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping });
		}

		// ---- helpers for every area ----

		public JsonArray Members { get { return State["members"].AsArray(); } }

		/// <summary>The member whose memberId the form names; an error reply when there is none.</summary>
		public JsonObject Member(Form f)
		{
			int id = f.Int("memberId");
			foreach (JsonNode m in Members)
				if ((int)m["memberId"] == id) return m.AsObject();
			throw new ApiError("member not found", "10001");
		}

		/// <summary>The member's characters (objects of data/state/characters.json with that memberId), by characterId.</summary>
		public List<JsonObject> CharactersOf(int memberId)
		{
			List<JsonObject> list = new List<JsonObject>();
			foreach (JsonNode c in State["characters"].AsArray())
				if ((int)c["memberId"] == memberId) list.Add(c.AsObject());
			list.Sort((a, b) => ((int)a["characterData"]["characterId"]).CompareTo((int)b["characterData"]["characterId"]));
			return list;
		}

		/// <summary>Absolute URL of a static file of data/files (or of the zip) on this server.</summary>
		public string Url(string path) { return BaseUrl + path; }

		/// <summary>A cell of a config table (data/files/configFiles/NAME), by 1-based row and column as the client reads it;
		/// "" past the data.</summary>
		public string Cell(string csvName, int row, int col)
		{
			string[] lines = System.IO.File.ReadAllLines(System.IO.Path.Combine(server.DataDir, "files", "configFiles", csvName));
			if (row < 1 || row > lines.Length) return "";
			string[] cells = lines[row - 1].Split(',');
			return col < 1 || col > cells.Length ? "" : cells[col - 1];
		}

		public static long NowMs() { return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(); }

		public static JsonNode Copy(JsonNode n) { return n == null ? null : JsonNode.Parse(n.ToJsonString()); }
	}
}
