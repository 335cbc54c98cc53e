using UnityEngine;

public class GameTopLayer : MonoBehaviour
{
    private SMSceneManager mSceneManager;

    // Use this for initialization
    void Start()
    {

        mSceneManager = GameEnvironment.Instance.SceneManager;
        // Invoke finds StartGame by name, so renaming it silently breaks the move to the loading
        // screen 0.6 seconds after start.
        Invoke("StartGame", 0.6f);
    }
	
	// Update is called once per frame
	void Update()
    {
    
	}

    public void StartGame()
    {
		Debug.Log ("btn start clicked!");
        mSceneManager.LoadScreen(SceneName.SceneNameWithType(SceneType.SceneType_Loading));
    }
}
