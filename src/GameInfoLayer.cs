using UnityEngine;

public class GameInfoLayer : MonoBehaviour
{
    private SMSceneManager mSceneManager;

    // Use this for initialization
    void Start ()
    {
        mSceneManager = GameEnvironment.Instance.SceneManager;
    }
	
	// Update is called once per frame
	void Update ()
    {
	
	}

    /// <summary>
    /// Button handler; mSceneManager is set in Start, so it must not be pressed before Start has
    /// run.
    /// </summary>
    public void backToTopLayer()
    {
        mSceneManager.LoadScreen(SceneName.SceneNameWithType(SceneType.SceneType_Top));
    }
}
