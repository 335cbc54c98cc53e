// Stand-in for Unity's AssetBundle. A bundle is a file on disk; when it is text, each line names one asset
// (an asset path such as "assets/bgm/title.wav"; the extension gives the asset's type: .wav/.mp3/.ogg an
// AudioClip, .png/.jpg a Texture2D, .txt/.json/.csv/.bytes a TextAsset, .mat a Material, anything else a
// GameObject). Every asset is a blank placeholder of its name, as Engine.LoadAsset makes them. A GameObject's line may
// go on with a component and its field values (name=value), as the prefab holds them: "Kaito ModelController modelId=Chara_hairen".
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	public partial class AssetBundle : Object
	{
		static readonly HashSet<string> loaded = new HashSet<string>();
		string path;
		string[] entries;
		readonly Dictionary<string, string[]> parts = new Dictionary<string, string[]>();
		readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

		public static void UnloadAllAssetBundles(bool unloadAllObjects) { loaded.Clear(); }

		// A bundle file is loaded once at a time, as in Unity: loading it again before Unload gives null.
		public static AssetBundle LoadFromFile(string path)
		{
			string full = Path.GetFullPath(path);
			if (!File.Exists(full)) { Debug.LogError("Unable to open archive file: " + path); return null; }
			if (!loaded.Add(full)) { Debug.LogError("The AssetBundle '" + path + "' can't be loaded because another AssetBundle with the same files is already loaded."); return null; }
			var bytes = File.ReadAllBytes(full);
			string[] lines = Array.IndexOf(bytes, (byte)0) >= 0 ? new string[0]
				: Encoding.UTF8.GetString(bytes).Split('\n').Select(l => l.Trim().TrimStart('\uFEFF')).Where(l => l.Length > 0).ToArray();
			var bundle = new AssetBundle { name = Path.GetFileName(full), path = full };
			bundle.entries = lines.Select(l => l.Contains('=') ? l.Split(' ')[0] : l).ToArray();
			foreach (var l in lines.Where(l => l.Contains('='))) { var w = l.Split(' ', StringSplitOptions.RemoveEmptyEntries); bundle.parts[w[0]] = w.Skip(1).ToArray(); }
			return bundle;
		}

		public static AssetBundleCreateRequest LoadFromFileAsync(string path)
		{
			var r = new AssetBundleCreateRequest { assetBundle = LoadFromFile(path) };
			r.Complete();
			return r;
		}

		public string[] GetAllAssetNames() => entries.Select(e => e.ToLowerInvariant()).ToArray();

		public Object LoadAsset(string name) => LoadAsset(name, null);

		public Object LoadAsset(string name, Type type)
		{
			string entry = entries.FirstOrDefault(e => string.Equals(e, name, StringComparison.OrdinalIgnoreCase)
				|| string.Equals(Path.GetFileNameWithoutExtension(e), name, StringComparison.OrdinalIgnoreCase)) ?? name;
			if (type == null || type == typeof(Object)) type = TypeOf(entry);
			string key = Path.GetFileNameWithoutExtension(entry).ToLowerInvariant() + "|" + type.FullName;
			if (!assets.TryGetValue(key, out var asset) || asset == null)
			{
				assets[key] = asset = Engine.LoadAsset(type, Path.GetFileNameWithoutExtension(entry), null);
				if (asset is GameObject go && parts.TryGetValue(entry, out var w) && Engine.FindType(w[0]) is Type ct)
				{
					var c = go.GetComponent(ct);
					foreach (var kv in w.Skip(1).Select(x => x.Split('=')))
					{
						var f = ct.GetField(kv[0]);
						if (f != null) f.SetValue(c, f.FieldType.IsEnum ? Enum.Parse(f.FieldType, kv[1]) : Convert.ChangeType(kv[1], f.FieldType, System.Globalization.CultureInfo.InvariantCulture));
					}
				}
			}
			return asset;
		}

		public AssetBundleRequest LoadAssetAsync(string name, Type type)
		{
			var r = new AssetBundleRequest { asset = LoadAsset(name, type) };
			r.allAssets = new[] { r.asset };
			r.Complete();
			return r;
		}

		public Object[] LoadAllAssets() => entries.Select(e => LoadAsset(e, null)).ToArray();

		public AssetBundleRequest LoadAllAssetsAsync()
		{
			var all = LoadAllAssets();
			var r = new AssetBundleRequest { allAssets = all, asset = all.FirstOrDefault() };
			r.Complete();
			return r;
		}

		// Frees the bundle file; with unloadAllLoadedObjects the assets taken from it are destroyed too.
		public void Unload(bool unloadAllLoadedObjects)
		{
			loaded.Remove(path);
			if (unloadAllLoadedObjects)
				foreach (var a in assets.Values) if (a != null) DestroyImmediate(a);
			assets.Clear();
		}

		static Type TypeOf(string entry)
		{
			switch (Path.GetExtension(entry).ToLowerInvariant())
			{
				case ".wav": case ".mp3": case ".ogg": return typeof(AudioClip);
				case ".png": case ".jpg": case ".jpeg": return typeof(Texture2D);
				case ".txt": case ".json": case ".csv": case ".bytes": return typeof(TextAsset);
				case ".mat": return typeof(Material);
				default: return typeof(GameObject);
			}
		}
	}

	public partial class AssetBundleCreateRequest : AsyncOperation
	{
		public AssetBundle assetBundle { get; internal set; }
	}

	public partial class AssetBundleRequest : AsyncOperation
	{
		public Object asset { get; internal set; }
		public Object[] allAssets { get; internal set; }
	}
}
