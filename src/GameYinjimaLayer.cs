/*
 * Caches the scene manager on Start, and its UI event loads the top scene, so the event relies on
 * Start having run first.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameYinjimaLayer : MonoBehaviour
{
		#region Private Var
		private SMSceneManager mSceneManager;
		#endregion

		void Start ()
		{
				mSceneManager = GameEnvironment.Instance.SceneManager;

		}
	
		// Update is called once per frame
		void Update ()
		{
		
		}
		#region UI Event
		public  void backToTopScene ()
		{

				mSceneManager.LoadScreen (SceneName.SceneNameWithType (SceneType.SceneType_Top));
		}
		#endregion

}
