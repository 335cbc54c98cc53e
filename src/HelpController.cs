using UnityEngine;

/// <summary>
/// The tutorial's state, shared by the scenes: whether the guide runs, its step, and the
/// play/pause requests it hands to the play scene.
/// </summary>
public class HelpController
{
	private static HelpController _instance;

	public bool isInGuide;
	// Set while a guide dialogue is shown: a tap on it (GuideCanvasController.NextStep) goes on.
	public bool isduihua;
	public bool toPlay;
	public bool toPause;
	public int HelpNum;

	public static HelpController Instance {
		get {
			if (_instance == null) {
				_instance = new HelpController();
			}
			return _instance;
		}
	}

	public static HelpController getInstance()
	{
		return Instance;
	}

	/// <summary>
	/// Shows guide step HelpNum: the guide runs and its dialogue waits for a tap.
	/// </summary>
	public void Next()
	{
		isInGuide = true;
		isduihua = true;
		Debug.Log("guide step " + HelpNum);
	}
}
