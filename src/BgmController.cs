/*
 * Keeps background music clips loaded from asset bundles on a persistent singleton GameObject and
 * finds them by clip name. Load, started through LoadMusic, appends every clip in a bundle to
 * bgms. LoadDefault, which callers run as a coroutine themselves, fills defaultBgms and sets
 * isLoaded. DestroyBgm frees the bgms clips again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
/**
 * BgmController
 */ 
public class BgmController : MonoBehaviour {
	public List<AudioClip> bgms;
	
	private BgmController() {
		bgms = new List<AudioClip> ();
		defaultBgms=new List<AudioClip>();
	}
	
	private static BgmController _instance = null;
	
	/// <summary>
	/// Creates the host GameObject on first access and keeps it across scene loads.
	/// </summary>
	public static BgmController Instance{
		get{
			if (_instance == null) {
				_instance = new GameObject ("BgmController").AddComponent<BgmController> ();
				DontDestroyOnLoad (_instance.gameObject);
			}
			return _instance;
		}
	}
	
	/// <summary>
	/// A linear search that returns the first clip with that name, or null.
	/// </summary>
	public AudioClip GetBgmByName(string name) {
		if (bgms.Count != 0) { 
			for(int i = 0;i < bgms.Count;i++){
				if(bgms[i].name == name){
					return bgms[i];
				}
			}
			return null;
		} else { 
			return null;
		}
	}

	public AudioClip GetDefaultBgmByName(string name) {
		if (defaultBgms.Count != 0) { 
			for(int i = 0;i < defaultBgms.Count;i++){
				if(defaultBgms[i].name == name){
					return defaultBgms[i];
				}
			}
			return null;
		} else { 
			return null;
		}
	}
	
	/// <summary>
	/// Unload(true) also destroys objects loaded from the bundle, and each clip is destroyed before
	/// the list is cleared.
	/// </summary>
	public void DestroyBgm(){
		if(bgmAssetBundle != null)
		{
			Debug.Log("Delete!!!!!!!!!!!!!!!!!!!!!!!!!!!!!");
			bgmAssetBundle.Unload(true);
		}
		for(int i = 0;i< bgms.Count; i++){
			DestroyImmediate(bgms[i],true);}
		bgms.Clear();
	}

	public void LoadMusic(string path,System.Action loaded)
	{
		StartCoroutine(Load(path, loaded));
	}

	//保存最后一个AB
	string lastAB;
	AssetBundle bgmAssetBundle;
	AssetBundle defaultbgmAssetBundle;
	bool hasUnload = true;
	/// <summary>
	/// The first 8 characters of path are dropped before it is used as a file path, so path must be
	/// longer than that. Clips accumulate across calls until DestroyBgm runs. Unload(false) at the
	/// end releases the bundle but keeps the loaded clips.
	/// </summary>
	public IEnumerator Load(string path, System.Action loaded)
	{
		Debug.Log(path.Substring(8, path.Length-8));
		Debug.Log("1" + Time.realtimeSinceStartup);
		AssetBundleCreateRequest createRequest = AssetBundle.LoadFromFileAsync(path.Substring(8, path.Length-8));

		yield return createRequest;
		bgmAssetBundle = createRequest.assetBundle;
		yield return bgmAssetBundle;
		AssetBundleRequest request = bgmAssetBundle.LoadAllAssetsAsync();
		yield return request;
		lastAB = path;
		Debug.Log("2"+Time.realtimeSinceStartup);
		int i = 0;
		while (i < request.allAssets.Length)
		{
			AudioClip ac = request.allAssets[i] as AudioClip;
			yield return ac;
			bgms.Add(ac);
			yield return bgms;
			Debug.Log(i);
			Debug.Log((request.allAssets[i] as AudioClip).loadType.ToString());
			i++;
		}
		Debug.Log("3"+Time.realtimeSinceStartup);
		Debug.Log (bgms.Count);
		bgmAssetBundle.Unload (false);
		if(loaded != null)
		{
			loaded();
		}
	}

	public bool isLoaded=false;
	public List<AudioClip> defaultBgms;
	/// <summary>
	/// Unlike Load, this runs loaded before the bundle is unloaded; Unload(false) keeps the clips
	/// in defaultBgms.
	/// </summary>
	public IEnumerator LoadDefault(string path,System.Action loaded)
	{
		Debug.Log(path.Substring(8, path.Length-8));
		AssetBundleCreateRequest createRequest = AssetBundle.LoadFromFileAsync(path.Substring(8, path.Length-8));
		
		yield return createRequest;
		defaultbgmAssetBundle = createRequest.assetBundle;
		AssetBundleRequest request = defaultbgmAssetBundle.LoadAllAssetsAsync();
		yield return request;
		for(int i=0;i<request.allAssets.Length;i++)
		{
			defaultBgms.Add(request.allAssets[i] as AudioClip);
		}
		isLoaded = true;
			if(loaded != null)
			{
				loaded();
			}

			defaultbgmAssetBundle.Unload (false);
	}
}
