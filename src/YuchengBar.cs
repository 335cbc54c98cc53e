using UnityEngine;
using System.Collections;
using System;
using UnityEngine.UI;

/// <summary>
/// Shows training experience that rises by one point every secondsPerExp ticks of UpdateSlider,
/// capped at UpperExp.
/// </summary>
public class YuchengBar : MonoBehaviour {
	public Animator getExpAnimator;
	private int UpperExp = 500;
	private int secondsPerExp = 60;
	private long startUpdateTime;
	private long remainUpdateTime;
	public Image yuchengPic;
	private int startExp;
	private DateTime startTime;
	
	public Slider slider;
	public Text text;
	void Start () {

		UpdateYuchengPic(PlayerController.Instance.getPlayer().TrainCharacterId);

	}

	private bool expFull=false;

	// Update is called once per frame
	void Update () {



	}

	public int getCurrentExp(){
		return startExp;
	}

	/// <summary>
	/// remainTime is the number of one-second ticks left before the next point; the slider shows the
	/// uncapped exp, so 600 shows above full until the first tick clamps it to 500.
	/// </summary>
	public void StartUpdateBar(int exp,long remainTime){
		expFull=false;
		this.startExp=exp;

		if (this.startExp>UpperExp){
			this.startExp=UpperExp;
		}

		this.remainUpdateTime=remainTime;
		slider.value=(float)exp/UpperExp;
		text.text=exp+"/"+UpperExp;
		CancelInvoke("UpdateSlider");
		// CancelInvoke first so a second call never leaves two repeating timers, which would add
		// points twice as fast.
		InvokeRepeating("UpdateSlider",1f,1f);
		getExpAnimator.SetBool("HasExp",false);
	}

	public void ClearBar(){
		expFull=false;
		this.startExp=0;
	
		// Integer division: 0/500 is 0, which is right here only because startExp was just set to
		// zero.
		slider.value=startExp/UpperExp;
		text.text=startExp+"/"+UpperExp;
		CancelInvoke("UpdateSlider");
		getExpAnimator.SetBool("HasExp",false);
	}

	/// <summary>
	/// Runs once a second; after the first point the countdown resets to 60, so with the defaults
	/// 500 points take about 500 minutes from empty.
	/// </summary>
	private void UpdateSlider(){
		remainUpdateTime--;
		if (remainUpdateTime<=0){
			remainUpdateTime=this.secondsPerExp;
			startExp=startExp+1;
			if (startExp>UpperExp){
				startExp=UpperExp;
			}
			
		}
		
		slider.value=(float)startExp/UpperExp;
		text.text=startExp+"/"+UpperExp;

		// expFull makes the "HasExp" trigger fire once per fill rather than every second once
		// capped.
		if (!expFull && startExp>=UpperExp){
			expFull=true;
			getExpAnimator.SetBool("HasExp",true);
		}


	}

	public void UpdateYuchengPic(int characterId){

		// Loads the portrait from local storage through WWW; a missing file only logs an error and
		// leaves the old sprite.
		StartCoroutine(LoadModel("File:///" + Application.persistentDataPath + "/DRARITECRescrouse/heroShortPic"+characterId+".png"));


	}
	IEnumerator LoadModel(string picPath)
	{
		// Start a download of the given URL
		WWW www = new WWW(picPath);
		
		// Wait for download to complete
		yield return www;
		
		// assign texture
		if (www.error != null) {
			Debug.Log(www.error.ToString());
			
		} else {
			Texture2D texture=www.texture;
			Sprite sp=Sprite.Create(texture, new Rect (0, 0, texture.width, texture.height), new Vector2 (0.5f, 0.5f));
			
			yuchengPic.color=Color.white;
			yuchengPic.sprite=sp;
		}
		www.Dispose();

		
		
	}
}
