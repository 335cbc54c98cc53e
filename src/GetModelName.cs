/*
 * Sets a UI Text label to a character's display name, using the GameObject's own name, parsed as
 * an integer, as an index into ModelSelectController's model list.
 */
using System;
using UnityEngine;

public class GetModelName : MonoBehaviour
{

	// Use this for initialization
	void Start ()
	{
		// An index at or past Models.Count leaves the text unchanged.
		if (Int32.Parse (gameObject.name) < ModelSelectController.Instance.Models.Count) {
			switch (ModelSelectController.Instance.getModelTypeByIndex (Int32.Parse (gameObject.name))) {
				case CharacterType.Chara_deng:
					gameObject.GetComponent<UnityEngine.UI.Text> ().text = "Akari";
					break;
				case CharacterType.Chara_zun:
					gameObject.GetComponent<UnityEngine.UI.Text> ().text = "Mikoto";
					break;
				case CharacterType.Chara_hairen:
					gameObject.GetComponent<UnityEngine.UI.Text> ().text = "Kaito";
					break;
				case CharacterType.Chara_yunyin:
					gameObject.GetComponent<UnityEngine.UI.Text> ().text = "Shion";
					break;
				case CharacterType.Chara_guanggui:
					gameObject.GetComponent<UnityEngine.UI.Text> ().text = "Koki";
					break;
				// Any CharacterType not matched above gets this name.
				default:
					gameObject.GetComponent<UnityEngine.UI.Text> ().text = "Hosho";
					break;
			}
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
