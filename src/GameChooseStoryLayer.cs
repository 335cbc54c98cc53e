using UnityEngine;

public class GameChooseStoryLayer : MonoBehaviour {

	private SMSceneManager mSceneManager;

	// Use this for initialization
	void Start () {
		mSceneManager = GameEnvironment.Instance.SceneManager;
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Leaves the story screen through the scene manager obtained in Start.
	/// </summary>
	public void BackToHome() {
		mSceneManager.LoadScreen(SceneName.SceneNameWithType(SceneType.SceneType_Home));
	}

	public void ChooseStory() {
		Debug.Log("choose story");
	}
}
