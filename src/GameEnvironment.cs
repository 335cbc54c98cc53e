using UnityEngine;

public class GameEnvironment
{
	private static GameEnvironment _instance = null;

	private SMSceneManager sceneManager;

	public static GameEnvironment Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new GameEnvironment();
			}
			return _instance;
		}
	}

	/// <summary>
	/// Built as the Initialize Scene Manager action builds one: the active configuration under
	/// Resources/SceneConfiguration, its progress kept under the configuration's name.
	/// </summary>
	private GameEnvironment()
	{
		sceneManager = new SMSceneManager(SMSceneConfigurationLoader.LoadActiveConfiguration("SceneConfiguration"));
		sceneManager.LevelProgress = new SMLevelProgress(sceneManager.ConfigurationName);
	}

	public SMSceneManager SceneManager
	{
		get { return sceneManager; }
	}
}
