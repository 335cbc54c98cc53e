using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// The countdown before the song: 3, 2, 1 a second apart, then the scene model starts play and the
/// layer hides. A pause stops the count; the next start counts from 3 again.
/// </summary>
public class CoutingLayer : MonoBehaviour
{
	public GamePlaySceneModel sceneModel;
	public Text countText;

	public void StartCount()
	{
		StopAllCoroutines();
		StartCoroutine(Count());
	}

	public void Pause()
	{
		StopAllCoroutines();
	}

	IEnumerator Count()
	{
		for (int i = 3; i > 0; i--)
		{
			countText.text = i.ToString();
			yield return new WaitForSeconds(1f);
		}
		countText.text = string.Empty;
		sceneModel.CountOver();
		gameObject.SetActive(false);
	}
}
