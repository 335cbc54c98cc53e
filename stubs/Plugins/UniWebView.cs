// Stands in for the UniWebView asset (UniWebView, UniWebViewEdgeInsets, UniWebViewOrientation):
// there is no screen, so the page isn't shown. Load() really fetches the url (HTTP GET, or a
// file:// read) and waits for the answer, so runs don't hang on the wall clock; as on a device the
// result comes later: the next Update raises OnLoadComplete(view, success, errorMessage). Show and
// Stop print what they would do.
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine;

public enum UniWebViewOrientation
{
	Portrait
}

public class UniWebViewEdgeInsets
{
	public int top;
	public int left;
	public int bottom;
	public int right;

	public UniWebViewEdgeInsets(int aTop, int aLeft, int aBottom, int aRight)
	{
		top = aTop;
		left = aLeft;
		bottom = aBottom;
		right = aRight;
	}

	public override string ToString()
	{
		return "[top=" + top + ", left=" + left + ", bottom=" + bottom + ", right=" + right + "]";
	}
}

public class UniWebView : MonoBehaviour
{
	public delegate void LoadCompleteDelegate(UniWebView webView, bool success, string errorMessage);
	public delegate UniWebViewEdgeInsets InsetsForScreenOrientationDelegate(UniWebView webView, UniWebViewOrientation orientation);

	public event LoadCompleteDelegate OnLoadComplete;
	public event InsetsForScreenOrientationDelegate InsetsForScreenOreitation;

	public string url;
	public bool toolBarShow;

	static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
	bool loaded;
	string loadError;

	public void Load()
	{
		Debug.Log("UniWebView: load " + url);
		string target = url;
		loadError = Task.Run(() => Fetch(target)).Result;
		loaded = true;
	}

	// null when the page came, else the error.
	static async Task<string> Fetch(string target)
	{
		try
		{
			if (target.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
			{
				string path = new Uri(target).LocalPath;
				return File.Exists(path) ? null : "file not found: " + path;
			}
			using (HttpResponseMessage response = await http.GetAsync(target))
				return response.IsSuccessStatusCode ? null : "HTTP " + (int)response.StatusCode + " " + response.ReasonPhrase;
		}
		catch (Exception e)
		{
			return e.Message;
		}
	}

	void Update()
	{
		if (!loaded)
			return;
		loaded = false;
		string error = loadError;
		Debug.Log("UniWebView: " + url + (error == null ? " loaded" : " failed: " + error));
		if (OnLoadComplete != null)
			OnLoadComplete(this, error == null, error);
	}

	public void Show()
	{
		UniWebViewEdgeInsets insets = InsetsForScreenOreitation != null ? InsetsForScreenOreitation(this, UniWebViewOrientation.Portrait) : new UniWebViewEdgeInsets(0, 0, 0, 0);
		Debug.Log("UniWebView: show " + url + " insets " + insets + (toolBarShow ? " with tool bar" : ""));
	}

	public void Stop()
	{
		loaded = false;
		Debug.Log("UniWebView: stop " + url);
	}
}
