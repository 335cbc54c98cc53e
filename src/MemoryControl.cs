using UnityEngine;

/// <summary>
/// Persists across scenes and unloads unused assets each time accumulated frame time passes 5
/// seconds.
/// </summary>
public class MemoryControl : MonoBehaviour {
	float time=0.0f;
	// Use this for initialization
	void Awake () {
		DontDestroyOnLoad (this.gameObject);
	}
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
			time+=Time.deltaTime;
			if(time>5){
			Resources.UnloadUnusedAssets();
				time=0.0f;
			}
	}
}
