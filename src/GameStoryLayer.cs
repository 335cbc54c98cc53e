using UnityEngine;

public class GameStoryLayer : MonoBehaviour {

	private SMSceneManager mSceneManager;

	// Use this for initialization
	void Start () {
		mSceneManager = GameEnvironment.Instance.SceneManager;
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// mSceneManager is assigned only in Start, so this must not run before Start.
	/// </summary>
	public void BackToHome(){
		mSceneManager.LoadScreen (SceneName.SceneNameWithType (SceneType.SceneType_Home));
	}

	public void Setting(){
		Debug.Log("button setting clicked~");
	}
}
