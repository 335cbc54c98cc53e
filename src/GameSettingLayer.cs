using UnityEngine;

public class GameSettingLayer : MonoBehaviour {

	private SMSceneManager mSceneManager;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Activation is the only visibility change this class makes; nothing here hides the layer
	/// again.
	/// </summary>
	public void ShowSettingLayer(){
		this.gameObject.SetActive (true);
	}
}
