// Stand-in for Unity's WWW and WWWForm: real HTTP (GET, or POST of a form as application/x-www-form-urlencoded)
// and reads of file:// URLs and plain paths, done at once in the constructor, so a WWW is always done.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;

namespace UnityEngine
{
	public partial class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
	}

	public partial class WWW : IDisposable
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

		public string url { get; }
		public byte[] bytes { get; private set; } = new byte[0];
		public string error { get; private set; }
		public bool isDone => true;
		public float progress => 1f;

		public WWW(string url) : this(url, (WWWForm)null) { }

		public WWW(string url, WWWForm form)
		{
			this.url = url;
			try
			{
				string path = LocalPath(url);
				if (path != null)
				{
					if (File.Exists(path)) bytes = File.ReadAllBytes(path);
					else error = "Couldn't open file " + path;
					return;
				}
				HttpResponseMessage response;
				if (form == null)
					response = client.GetAsync(url).GetAwaiter().GetResult();
				else
					response = client.PostAsync(url, new FormUrlEncodedContent(form.fields)).GetAwaiter().GetResult();
				using (response)
				{
					bytes = response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
					if (!response.IsSuccessStatusCode)
						error = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			}
			catch (Exception e) when (e is HttpRequestException || e is IOException || e is UnauthorizedAccessException
				|| e is InvalidOperationException || e is UriFormatException || e is System.Threading.Tasks.TaskCanceledException)
			{
				error = e.Message;
			}
		}

		// The file a URL names: file:// URLs (any case, any number of slashes) and plain paths; null for web URLs.
		static string LocalPath(string url)
		{
			if (url == null) throw new ArgumentNullException(nameof(url));
			if (url.StartsWith("file:", StringComparison.OrdinalIgnoreCase))
			{
				string p = Uri.UnescapeDataString(url.Substring(5).TrimStart('/'));
				bool drive = p.Length >= 2 && p[1] == ':';
				return drive ? p : "/" + p;
			}
			return url.Contains("://") ? null : url;
		}

		public string text
		{
			get
			{
				var b = bytes;
				int skip = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(b, skip, b.Length - skip);
			}
		}

		// A new texture each time, sized from the downloaded image (8x8 when the bytes are no image).
		public Texture2D texture
		{
			get
			{
				var t = new Texture2D(8, 8);
				t.name = FileName();
				t.LoadImage(bytes);
				return t;
			}
		}

		public AudioClip GetAudioClip() => AudioClip.FromWav(FileName(), bytes);

		string FileName()
		{
			string u = url;
			int q = u.IndexOf('?');
			if (q >= 0) u = u.Substring(0, q);
			return Path.GetFileNameWithoutExtension(u);
		}

		public void Dispose() { }
	}
}
