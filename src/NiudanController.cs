/*
 * After a delay, shows on this object's image the hero sprite that matches the id of its NiuDan,
 * taken from the GamplingController's niudanHeroPicture list.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class NiudanController : MonoBehaviour {

	public NiuDan _niudan;
	public Image img;
	public GameObject Loack;
	public bool Isloacked;
	public GamplingController gamplingController;

	//延迟后显示抽到的英雄
	public void setPic (float delay) {
		StartCoroutine (ShowPic (delay, _niudan));
	}

	IEnumerator ShowPic (float delay, NiuDan niudan) {
		yield return new WaitForSeconds (delay);
		// Ids start at 1, so id 1 takes element 0 of the list.
		img.sprite = gamplingController.niudanHeroPicture [niudan.getId () - 1];
		Debug.Log (gameObject.name + ": " + niudan.getName ());
	}
}
