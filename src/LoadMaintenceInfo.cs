using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The maintenance notice: its text, and the backdrop that blocks the loading screen while maintenance runs.
/// </summary>
public class LoadMaintenceInfo : MonoBehaviour {
	public Text contentText;
	public Image bg;
	public bool isMaintaining;

	public void setText(string content, bool maintaining) {
		contentText.text = content;
		isMaintaining = maintaining;
	}
}
