/*
 * Fills a hero result panel with intimacy, level text, a level progress bar and a portrait
 * downloaded from the hero's URL. The three setters differ in whether exp and level come from the
 * model or the caller, whether intimacy is set, and whether bonus text appears.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HeroResultImage : MonoBehaviour
{
	public  Text intimacyText;
	public  Slider levelSlider;
	public Image modelImage;
	public Text plusText;
	public Text levelText;
	// Use this for initialization
	void Start ()
	{

	}

	// Update is called once per frame
	void Update ()
	{
	
	}

	public void setModel(HttpHeroModel model)
	{
		intimacyText.text = model.HeroQinmidu.ToString ();
		levelSlider.value = HeroLvHelper.getLvPercent(model.TotalExp, model.HeroLevel);
		StartCoroutine (LoadModel (model));
		// The bonus comes from a fixed CSV cell, parsed with invariant culture so a '.' decimal
		// separator works under any device locale.
		plusText.text = "+" +float.Parse(CSVController.Instance.GetDataByRowAndCol(4,2,2), System.Globalization.CultureInfo.InvariantCulture);
		levelText.text = "Lv." + model.HeroLevel.ToString();
	}

	public void setModelExpAndLevel(HttpHeroModel model,int exp,int level)
	{
		levelSlider.value = HeroLvHelper.getLvPercent(exp, level);
		StartCoroutine (LoadModel (model));
		plusText.text = "+" +float.Parse(CSVController.Instance.GetDataByRowAndCol(4,2,2), System.Globalization.CultureInfo.InvariantCulture);
		levelText.text = "Lv." + level.ToString();
	}

	public void setModelExpAndLevelLimited(HttpHeroModel model,int exp,int level)
	{
		intimacyText.text = model.HeroQinmidu.ToString ();
		levelSlider.value = HeroLvHelper.getLvPercent(exp, level);
		StartCoroutine (LoadModel (model));
		plusText.text =string.Empty;
		levelText.text = "Lv." + level.ToString();
	}

	private IEnumerator LoadModel(HttpHeroModel model)
	{
		WWW www = new WWW (model.HeroShortUrl);
		yield return www;

		if (www.error != null) {
			Debug.Log (www.error.ToString());
		} else {
			Texture2D texture = www.texture;
			modelImage.sprite = Sprite.Create(texture ,new Rect(0, 0, texture.width, texture.height),new Vector2(0.5f,0.5f));
			// Resetting the color to white shows the new sprite untinted.
			modelImage.color = Color.white;
		}
		www.Dispose ();
	}
}
