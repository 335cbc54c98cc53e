/*
 * Handles two navigation buttons. Each plays a sound on the tagged global button audio source and
 * then loads a scene.
 */
using UnityEngine;

public class GameItemSceneController : MonoBehaviour {

	/// <summary>
	/// Static, so its value outlives scene loads. GoShop loads whatever scene it holds and plays
	/// the cancel sound.
	/// </summary>
	public static SceneType preScene;

	private AudioSource audiosource;

	// Use this for initialization
	void Start () {
		audiosource = GameObject.FindGameObjectWithTag ("GlobalBtnAudio").GetComponent<AudioSource> ();
		audiosource.volume = AudioSourceController.Instance.totalVolume;
	}
	
	// Update is called once per frame
	void Update () {
	}

	public void GoHome()
	{
		audiosource.PlayOneShot (BgmController.Instance.GetDefaultBgmByName ("se20_Button Tap"));
		GameEnvironment.Instance.SceneManager.LoadScreen(SceneName.SceneNameWithType(SceneType.SceneType_Home));
	}

	public void GoShop()
	{
		audiosource.PlayOneShot (BgmController.Instance.GetDefaultBgmByName ("se21_Cancel"));
		GameEnvironment.Instance.SceneManager.LoadScreen(SceneName.SceneNameWithType(preScene));
	}
}
