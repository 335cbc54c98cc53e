/*
 * Loads the member's characters from the server, builds a scrolling row of model cards from them,
 * and lets the player fill three model columns whose picks are saved to PlayerPrefs. Start posts
 * the first request with LoadData as its callback; LoadData parses the reply into _httpMtModel,
 * creates one card per hero, and restores the columns from the saved
 * "currentModelId1".."currentModelId3" values. LoadMemberData re-fetches through LoadDataUpdate,
 * which swaps new model instances into the existing cards instead of creating cards. ChangeQMD
 * sends one intimacy request per loaded hero, and each LoadQMD reply stores a level and rebinds
 * the columns. On a failed request the popup shows an error and a retry handler is subscribed;
 * that handler unsubscribes itself and sends the same request again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class GameChooseModelController : MonoBehaviour {
	//Http获得服务器的英雄数据
	private HttpHandle hp;
	/// <summary>
	/// Models from the latest reply, in reply order; HeroID is the server characterId minus one, so
	/// characterId 3 becomes HeroID 2. The cards, the columns and gameChooseHeroController are all
	/// given these same instances.
	/// </summary>
	private HttpHeroModel[] _httpMtModel;
	public RectTransform content;
	public GameObject ModelImage;
	/// <summary>
	/// The three columns; index i pairs with the PlayerPrefs key "currentModelId"+(i+1) and with
	/// CurrentMtmodel[i], and the code reads indices 0 to 2 directly.
	/// </summary>
	public ModelCloum[] modelCloum;
	/// <summary>
	/// Green marks the column chosen through CurrentmodelCloum, and Blue marks every other column.
	/// </summary>
	public Sprite Green;
	public Sprite Blue;
	/// <summary>
	/// Activated once the second column holds a model; NoneModel2 does the same for the third
	/// column.
	/// </summary>
	public GameObject NoneModel;
	public GameObject NoneModel2;
	/// <summary>
	/// One card per entry of _httpMtModel, in the same order. Only LoadData creates them, so
	/// LoadDataUpdate, HitModel and retryChooseModel need LoadData to have succeeded first.
	/// </summary>
	private GameObject[] ModelItems;
	public PopUpController popUpController;
	public DetailPanel detailPanel;
	public RectTransform parentRect;
	public Image switchToLeftImage;
	public Image switchToRightImage;
	public GameChooseHeroController gameChooseHeroController;
	/// <summary>
	/// Body of the last character-list request, kept so httpRetry and httpRetryUpdate can resend it
	/// unchanged.
	/// </summary>
	private Dictionary<string,string> modeldic;

	private ModelCloum currentmodelCloum;
	/// <summary>
	/// Counts LoadQMD replies: it starts at -1, reaches _httpMtModel.Length-1 on the reply that
	/// completes a round, and is then reset to -1.
	/// </summary>
	private int num=-1;
	public AudioSource audiosource;
	/// <summary>
	/// Found by tag in Start; retryChooseModel plays its tap sound through it.
	/// </summary>
	private AudioSource btnAudiosource;

	/// <summary>
	/// Enabled while the second column is empty and disabled once it holds a model; panelThreeImage
	/// does the same for the third column.
	/// </summary>
	public Image paneltwoImage;
	public Image panelThreeImage;
	/// <summary>
	/// Shows decidededSprite after DecideBtn and goes back to decideSprite on any new pick or
	/// reset, so it tells whether the columns on screen are saved.
	/// </summary>
	public Image decideImage;
	public Sprite decidededSprite;
	public Sprite decideSprite;

	/// <summary>
	/// Set by LoadMemberData so that only the next successful LoadDataUpdate also passes the raw
	/// reply to gameChooseHeroController.RefreshUi.
	/// </summary>
	private bool shouldUpdateHero;
	private Dictionary<string,string> QMDdic;


	/// <summary>
	/// Setting a column recolours every column: the assigned one turns Green and the others turn
	/// Blue. Assigning null turns them all Blue. HitModel acts on whichever column was last set
	/// here.
	/// </summary>
	public ModelCloum CurrentmodelCloum{
		get{return currentmodelCloum;}
		set{ currentmodelCloum = value;
			for (int i = 0; i < modelCloum.Length; i++)
				if (currentmodelCloum != modelCloum [i]) {
					modelCloum [i].gameObject.GetComponent<Image> ().sprite = Blue;
				} else {
					modelCloum [i].gameObject.GetComponent<Image> ().sprite = Green;
				}
				
		}
	
	}

	// Use this for initialization
	void Start () {
		// HttpHandle must sit on this same GameObject.
		hp=this.GetComponent<HttpHandle>();
		modeldic=new Dictionary<string,string>();
		Player player = PlayerController.Instance.getPlayer();
		modeldic.Add("memberId",player.MemberId+"");
		// The first load has to go through LoadData because only LoadData builds ModelItems.
		hp.HTTPPost (hp.GetMemberCharacter (), modeldic, LoadData);
		popUpController.SetLoadingStatus ();
		// An object tagged "GlobalBtnAudio" with an AudioSource must exist in the scene, or this
		// lookup fails.
		btnAudiosource = GameObject.FindGameObjectWithTag ("GlobalBtnAudio").GetComponent<AudioSource> ();
	}
	/// <summary>
	/// Reloads the character list after the cards exist. Pass true to also refresh the hero
	/// controller from the same reply.
	/// </summary>
	public void LoadMemberData(bool updateHero=false){
		shouldUpdateHero = updateHero;
		modeldic=new Dictionary<string,string>();
		Player player = PlayerController.Instance.getPlayer();
		modeldic.Add("memberId",player.MemberId+"");
		hp.HTTPPost (hp.GetMemberCharacter (), modeldic, LoadDataUpdate);

		popUpController.SetLoadingStatus ();
	}
	private void LoadDataUpdate(string mContext){
		// A reply without the text "status" is treated as raw error text rather than JSON. Success
		// is tested by comparing the string "True".
		if (mContext.Contains ("status")) {
			JsonData rootData = JsonMapper.ToObject (mContext);
			// Indexed by characterId minus one, so this list must contain an entry for every
			// character the server returns.
			ArrayList heroSkillmodel = HeroSelectorController.Instance.heroSkillmodel;
			if(rootData["status"].ToString () == "True"){
				if (shouldUpdateHero) {
					gameChooseHeroController.RefreshUi (mContext);
					shouldUpdateHero =false;
				}
				// Clears any retry handler left by an earlier failure so that it cannot fire
				// again.
				popUpController.retry -= new System.EventHandler(httpRetryUpdate);
				Debug.Log(mContext);
				JsonData listHero =rootData["data"];
				Debug.Log(listHero.Count);
				_httpMtModel=new HttpHeroModel[listHero.Count];
				for(var i=0;i<listHero.Count;i++){
					_httpMtModel[i]=new HttpHeroModel(int.Parse(listHero[i]["characterData"]["characterId"].ToString())-1,
						listHero[i]["characterData"]["characterName"].ToString(),
						int.Parse(listHero[i]["level"].ToString()),
						int.Parse(listHero[i]["totalExp"].ToString()),
						int.Parse(listHero[i]["exp"].ToString()),
						((HeroSkillModel)heroSkillmodel[int.Parse(listHero[i]["characterData"]["characterId"].ToString())-1]).SkillName,
						((HeroSkillModel)heroSkillmodel[int.Parse(listHero[i]["characterData"]["characterId"].ToString())-1]).SkillDes,
						int.Parse(listHero[i]["skillLevel"].ToString()),
						int.Parse(listHero[i]["performanceLevel"].ToString()),
						int.Parse(listHero[i]["staminaLevel"].ToString()),
						float.Parse(listHero[i]["skillExp"].ToString()),
						float.Parse(listHero[i]["performanceExp"].ToString()),
						float.Parse(listHero[i]["staminaExp"].ToString()),
						int.Parse(listHero[i]["scount"].ToString()),
						int.Parse(listHero[i]["mcount"].ToString()),
						int.Parse(listHero[i]["lcount"].ToString()),
						int.Parse(listHero[i]["llCount"].ToString()),
						int.Parse(listHero[i]["zcount"].ToString()));	
					// Cards are matched by HeroID. A card whose hero is missing from the reply
					// keeps its old model, and a new hero gets no card.
					for (int j = 0; j < ModelItems.Length; j++) {
						if (ModelItems [j].GetComponent <HttpModelChoose>().HttpMtModel.HeroID == _httpMtModel [i].HeroID) {
							ModelItems [j].GetComponent <HttpModelChoose>().HttpMtModel = _httpMtModel [i];
						}
					}
				}
				gameChooseHeroController.updateHeroModels(_httpMtModel);
				// Starts a new round of intimacy requests for the selected hero against the newly
				// loaded list.
				ChangeQMD (HeroSelectorController.Instance.heroModel.HeroID);
				int count = _httpMtModel.Length;
				for(int i=0;i<count;i++){
					// Only a detail panel already showing one of the returned heroes is reloaded.
					if (detailPanel.getDetailHeroId () == _httpMtModel [i].HeroID) {
						detailPanel.reLoadDetail (_httpMtModel [i]);
					}
				}
				popUpController.CloseStatus();

			}
			else{
				Debug.Log(mContext);
				// On a failed status the server's data.msg text is shown, and a retry through
				// LoadDataUpdate is armed.
				popUpController.SetErrorStatus(rootData["data"]["msg"].ToString());
				popUpController.retry += new System.EventHandler(httpRetryUpdate);
			}
		}
		else{
			popUpController.SetErrorStatus(mContext);
			popUpController.retry += new System.EventHandler(httpRetryUpdate);
		}
	}

	/// <summary>
	/// Both retry handlers unsubscribe before resending, so one tap sends one request and a later
	/// failure can subscribe again.
	/// </summary>
	private void httpRetryUpdate(object sender, System.EventArgs e){
		popUpController.retry -= new System.EventHandler(httpRetryUpdate);
		hp.HTTPPost(hp.GetMemberCharacter(),modeldic,LoadDataUpdate);
		popUpController.SetLoadingStatus();
	}
	private void httpRetry(object sender, System.EventArgs e){
		popUpController.retry -= new System.EventHandler(httpRetry);
		hp.HTTPPost(hp.GetMemberCharacter(),modeldic,LoadData);
		popUpController.SetLoadingStatus();
	}

	/// <summary>
	/// Linear search by HeroID that falls back to 0. For ids [4,1,7], id 7 returns 2, and id 9
	/// returns 0, so a saved hero that is no longer in the list restores the first model.
	/// </summary>
	private int GetModelIndex (HttpHeroModel[] models, int id)
	{
		for (int i = 0; i < models.Length; i++) {
			if (models [i].HeroID == id) {
				return i;
			}
		}
		return 0;
	}
	private void LoadData(string mContext){
		if (mContext.Contains ("status")) {
			JsonData rootData = JsonMapper.ToObject (mContext);
			ArrayList heroSkillmodel = HeroSelectorController.Instance.heroSkillmodel;
			if(rootData["status"].ToString () == "True"){
				popUpController.retry -= new System.EventHandler(httpRetry);
				Debug.Log(mContext);
				JsonData listHero =rootData["data"];
				Debug.Log(listHero.Count);
				_httpMtModel=new HttpHeroModel[listHero.Count];
				for(var i=0;i<listHero.Count;i++){
					_httpMtModel[i]=new HttpHeroModel(int.Parse(listHero[i]["characterData"]["characterId"].ToString())-1,
						listHero[i]["characterData"]["characterName"].ToString(),
						int.Parse(listHero[i]["level"].ToString()),
						int.Parse(listHero[i]["totalExp"].ToString()),
						int.Parse(listHero[i]["exp"].ToString()),
						((HeroSkillModel)heroSkillmodel[int.Parse(listHero[i]["characterData"]["characterId"].ToString())-1]).SkillName,
						((HeroSkillModel)heroSkillmodel[int.Parse(listHero[i]["characterData"]["characterId"].ToString())-1]).SkillDes,
						int.Parse(listHero[i]["skillLevel"].ToString()),
						int.Parse(listHero[i]["performanceLevel"].ToString()),
						int.Parse(listHero[i]["staminaLevel"].ToString()),
						float.Parse(listHero[i]["skillExp"].ToString()),
						float.Parse(listHero[i]["performanceExp"].ToString()),
						float.Parse(listHero[i]["staminaExp"].ToString()),
						int.Parse(listHero[i]["scount"].ToString()),
						int.Parse(listHero[i]["mcount"].ToString()),
						int.Parse(listHero[i]["lcount"].ToString()),
						int.Parse(listHero[i]["llCount"].ToString()),
						int.Parse(listHero[i]["zcount"].ToString()));	
				}
				int count = _httpMtModel.Length;
				// Each card takes 263 units plus a 13-unit margin: 4 cards give a width of 1065,
				// with cards at x = 138, 401, 664 and 927.
				content.sizeDelta = new Vector2 ((263 * count + 13), 0);
				ModelItems=new GameObject[count];
				float height;
				// The vertical offset of the cards is -1 when there are up to three cards and -7.5
				// when there are more.
				if (count<=3) {
					height = -1;
				} else {
					height = -7.5f;
				}
				for(int i=0;i<count;i++){
					ModelItems[i]=Instantiate(ModelImage);
					ModelItems[i].transform.parent=content;
					ModelItems[i].GetComponent<RectTransform>().anchoredPosition3D=new Vector3(138+i*263,height,0);
					ModelItems [i].transform.localScale = new Vector3 (0.97416f,0.97416f,0.97416f);
					ModelItems[i].GetComponent<HttpModelChoose>().HttpMtModel=_httpMtModel[i];
					ModelItems[i].name="model"+i;
				}
				// The branch is chosen by the saved columns, and the third column is tested before
				// the second. With nothing saved, the first column gets _httpMtModel[1], which
				// needs at least two heroes, and the third column stays locked until the second is
				// filled.
				if (PlayerPrefs.GetInt ("currentModelId1",-1) == -1) {
					modelCloum [0].HttpMtModel = _httpMtModel [1];
					ModelItems [1].GetComponent<Button> ().interactable = false;
					NoneModel.SetActive (false);
					NoneModel2.SetActive (false);
					modelCloum [2].gameObject.GetComponent<Button> ().interactable = false;
					paneltwoImage.enabled = true;
					panelThreeImage.enabled = true;
				} else if (PlayerPrefs.GetInt ("currentModelId3",-1) != -1) {
					paneltwoImage.enabled = false;
					panelThreeImage.enabled = false;
					NoneModel.SetActive (true);
					NoneModel2.SetActive (true);
					modelCloum [0].HttpMtModel = _httpMtModel [GetModelIndex (_httpMtModel, PlayerPrefs.GetInt ("currentModelId1",-1) - 1)];
					ModelItems [GetModelIndex (_httpMtModel, PlayerPrefs.GetInt ("currentModelId1",-1) - 1)].GetComponent<Button> ().interactable = false;
					modelCloum [2].gameObject.GetComponent<Button> ().interactable = true;
					modelCloum [1].HttpMtModel = _httpMtModel [GetModelIndex (_httpMtModel, PlayerPrefs.GetInt ("currentModelId2",-1) - 1)];
					ModelItems [GetModelIndex (_httpMtModel, PlayerPrefs.GetInt ("currentModelId2",-1) - 1)].GetComponent<Button> ().interactable = false;
					modelCloum [2].HttpMtModel = _httpMtModel [GetModelIndex (_httpMtModel, PlayerPrefs.GetInt ("currentModelId3",-1) - 1)];
					ModelItems [GetModelIndex (_httpMtModel, PlayerPrefs.GetInt ("currentModelId3",-1) - 1)].GetComponent<Button> ().interactable = false;
				} else if (PlayerPrefs.GetInt ("currentModelId2",-1) != -1) {
					paneltwoImage.enabled = false;
					panelThreeImage.enabled = true;
					NoneModel.SetActive (true);
					NoneModel2.SetActive (false);
					modelCloum [0].HttpMtModel = _httpMtModel [GetModelIndex (_httpMtModel, PlayerPrefs.GetInt ("currentModelId1",-1) - 1)];
					ModelItems [GetModelIndex (_httpMtModel, PlayerPrefs.GetInt ("currentModelId1",-1) - 1)].GetComponent<Button> ().interactable = false;
					modelCloum [2].gameObject.GetComponent<Button> ().interactable = true;
					modelCloum [1].HttpMtModel = _httpMtModel [GetModelIndex (_httpMtModel, PlayerPrefs.GetInt ("currentModelId2",-1) - 1)];
					ModelItems [GetModelIndex (_httpMtModel, PlayerPrefs.GetInt ("currentModelId2",-1) - 1)].GetComponent<Button> ().interactable = false;
				} else {
					paneltwoImage.enabled = true;
					panelThreeImage.enabled = true;
					NoneModel.SetActive (false);
					NoneModel2.SetActive (false);
					modelCloum [0].HttpMtModel = _httpMtModel [GetModelIndex (_httpMtModel, PlayerPrefs.GetInt ("currentModelId1",-1) - 1)];
					ModelItems [GetModelIndex (_httpMtModel, PlayerPrefs.GetInt ("currentModelId1",-1) - 1)].GetComponent<Button> ().interactable = false;
					modelCloum [2].gameObject.GetComponent<Button> ().interactable = false;
				}

				popUpController.CloseStatus();

			}
			else{
				Debug.Log(mContext);
				popUpController.SetErrorStatus(rootData["data"]["msg"].ToString());
				popUpController.retry += new System.EventHandler(httpRetry);
			}
		}
		else{
			popUpController.SetErrorStatus(mContext);
			popUpController.retry += new System.EventHandler(httpRetry);
		}
	}

	/// <summary>
	/// Restores the same default layout as the first-run branch of LoadData: every card is
	/// re-enabled and then card 1 is disabled again. PlayerPrefs is left alone until DecideBtn.
	/// </summary>
	public void retryChooseModel(){
		btnAudiosource.PlayOneShot (BgmController.Instance.GetDefaultBgmByName("se20_Button Tap"));
		modelCloum [0].HttpMtModel = _httpMtModel [1];
		modelCloum [1].HttpMtModel = null;
		modelCloum [2].HttpMtModel = null;
		foreach (GameObject g in ModelItems) {
			g.GetComponent<Button>().interactable=true;
		}
		ModelItems [1].GetComponent<Button> ().interactable = false;
		NoneModel.SetActive (false);
		NoneModel2.SetActive (false);
		modelCloum [2].gameObject.GetComponent<Button> ().interactable = false;
		paneltwoImage.enabled = true;
		panelThreeImage.enabled = true;
		decideImage.sprite = decideSprite;
	}

	/// <summary>
	/// The left arrow hides at x ≥ 0, and the right arrow hides within 1 unit of the far end. With
	/// content 1065 wide and parent 800 wide, the end is at x = -265, so the right arrow hides at x
	/// ≤ -264.
	/// </summary>
	public void UpdateSwitchImage(Vector2 v){
		if(content.anchoredPosition3D.x>=0.0f){
			switchToLeftImage.enabled = false;
		}else{
			switchToLeftImage.enabled = true;
		}
		if(content.anchoredPosition3D.x <= -(content.sizeDelta.x - parentRect.sizeDelta.x)+1.0f){
			switchToRightImage.enabled = false;
		}else{
			switchToRightImage.enabled = true;
		}
	}

	// Update is called once per frame
	void Update () {

	}



	/// <summary>
	/// Puts model into the chosen column and does nothing if no column is chosen. For an empty
	/// column it disables the card holding that exact instance. Otherwise it re-enables the
	/// replaced hero's card and disables the new hero's card by HeroID. Filling the column tagged
	/// "ColumTwo" unlocks the third column.
	/// </summary>
	void HitModel(HttpHeroModel model){
		decideImage.sprite = decideSprite;
		if (currentmodelCloum != null) {
			for (int i = 0; i < ModelItems.Length; i++) {
				if (currentmodelCloum.HttpMtModel == null) {
					if (ModelItems [i].GetComponent<HttpModelChoose>().HttpMtModel == model) {
						ModelItems [i].GetComponent<Button> ().interactable = false;
						break;
					}
				} else {
					if (ModelItems [i].GetComponent<HttpModelChoose>().HttpMtModel.HeroID == currentmodelCloum.HttpMtModel.HeroID) {
						ModelItems [i].GetComponent<Button> ().interactable = true;
					}
					if (ModelItems [i].GetComponent<HttpModelChoose>().HttpMtModel.HeroID == model.HeroID) {
						ModelItems [i].GetComponent<Button> ().interactable = false;
					}
				}
			}
			currentmodelCloum.HttpMtModel = model;
			if (currentmodelCloum.gameObject.tag == "ColumTwo") {
				NoneModel.SetActive (true);
				paneltwoImage.enabled = false;
				modelCloum [2].gameObject.GetComponent<Button> ().interactable = true;
			} if (currentmodelCloum.gameObject.tag == "ColumThree") {
				panelThreeImage.enabled = false;
				NoneModel2.SetActive (true);
			}

		}
	}
	/// <summary>
	/// Copies each column into CurrentMtmodel and saves HeroID+1, or -1 for an empty column;
	/// LoadData reads these values back. A first column holding HeroID 1 saves "currentModelId1" =
	/// 2.
	/// </summary>
	public void DecideBtn(){
		decideImage.sprite = decidededSprite;
		audiosource.PlayOneShot (BgmController.Instance.GetDefaultBgmByName("se20_Button Tap"));
		for (int i = 0; i < modelCloum.Length; i++) {
			if(modelCloum[i].HttpMtModel!=null){
				ModelSelectController.Instance.CurrentMtmodel [i] = modelCloum [i].HttpMtModel;
				PlayerPrefs.SetInt ("currentModelId"+(i+1),ModelSelectController.Instance.CurrentMtmodel [i].HeroID+1);
			}else{
				ModelSelectController.Instance.CurrentMtmodel [i] = null;
				PlayerPrefs.SetInt ("currentModelId"+(i+1),-1);
			}

		}
	}
	/// <summary>
	/// Hero used for the current intimacy round; LoadQMD matches replies against it and
	/// httpQMDRetry resends with it.
	/// </summary>
	private int _currentHeroId;
	/// <summary>
	/// Posts one request pairing heroID with every loaded hero, the hero itself included, and
	/// replies arrive in LoadQMD in any order.
	/// </summary>
	public void ChangeQMD(int heroID){
		_currentHeroId = heroID;
		for (int i = 0; i < _httpMtModel.Length; i++) {
			// QMDdic is replaced on every pass, so httpQMDRetry calls ChangeQMD again to resend every pair.
			QMDdic = new Dictionary<string, string> ();
			Player player = PlayerController.Instance.getPlayer ();
			QMDdic.Add ("memberId", player.MemberId + "");
			QMDdic.Add ("character1Id", (heroID+1) + "");
			QMDdic.Add ("character2Id", (_httpMtModel [i].HeroID + 1) + "");
			hp.HTTPPost (hp.GetGameIntimacyValue (), QMDdic, LoadQMD);
			popUpController.SetLoadingStatus ();
		}
	}
	/// <summary>
	/// Any failed reply causes the whole round to be resent, not only the pair that failed.
	/// </summary>
	private void httpQMDRetry(object sender, System.EventArgs e){
		popUpController.retry -= new System.EventHandler(httpQMDRetry);
		ChangeQMD(_currentHeroId);
	}
	private void LoadQMD(string mContext){
		num++;
		if (mContext.Contains ("status")) {
			Debug.Log ("^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^" + mContext + "^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^");
			JsonData rootData = JsonMapper.ToObject (mContext);
			if (rootData ["status"].ToString () == "True") {
				popUpController.retry -= new System.EventHandler (httpQMDRetry);
				// The reply's point value is turned into a level by HeroSelectorController.
				int QmdLevel = HeroSelectorController.Instance.getIntimacyLevel(float.Parse (rootData ["data"]["point"].ToString()));
				Debug.Log ("QMD" + QmdLevel);
				// The server may list the current hero as character1 or as character2, so both
				// orders are matched. IDs are compared as strings in server form, HeroID+1.
				for (int i = 0; i < _httpMtModel.Length; i++) {
					if ((rootData ["data"] ["character2Data"] ["characterId"].ToString () == (_httpMtModel [i].HeroID + 1).ToString () 
						&& rootData ["data"] ["character1Data"] ["characterId"].ToString () == (_currentHeroId + 1).ToString()) || 
						(rootData ["data"] ["character1Data"] ["characterId"].ToString () == (_httpMtModel [i].HeroID + 1).ToString () 
							&& rootData ["data"] ["character2Data"] ["characterId"].ToString () == (_currentHeroId + 1).ToString())) {
						_httpMtModel [i].HeroQinmidu = QmdLevel;
					}
				}

				// Pushes the updated instances into the columns so they show the new level.
				refreshList ();

				popUpController.CloseStatus ();
			}else{
				Debug.Log(mContext);
				popUpController.SetErrorStatus(rootData["data"]["msg"].ToString());
				// Removing before adding keeps a single subscription even when several replies in
				// one round fail.
				popUpController.retry -= new System.EventHandler(httpQMDRetry);
				popUpController.retry += new System.EventHandler(httpQMDRetry);
			}
		}
		else{
			popUpController.SetErrorStatus(mContext);
			popUpController.retry -= new System.EventHandler(httpQMDRetry);
			popUpController.retry += new System.EventHandler(httpQMDRetry);
		}
		// Ends the round once the count reaches the number of requests sent.
		if (num == _httpMtModel.Length-1) {
			num = -1;
		}
	}
	public void refreshModelQMD(){
		// The saved "currentHeroId" is 1-based and defaults to 1, so hero 0 is used when nothing
		// is saved.
		ChangeQMD(PlayerPrefs.GetInt ("currentHeroId",1)-1);
	}
	/// <summary>
	/// Rebinds each column to the _httpMtModel instance with the same HeroID and sets the panel
	/// images by whether columns two and three are filled. The first column must hold a model.
	/// </summary>
	private void refreshList(){
		for (int i = 0; i < _httpMtModel.Length; i++) {
			if (modelCloum [0].HttpMtModel.HeroID == _httpMtModel [i].HeroID) {
				modelCloum [0].HttpMtModel = _httpMtModel [i];
			}
			if (modelCloum [1].HttpMtModel != null) {
				if (modelCloum [1].HttpMtModel.HeroID == _httpMtModel [i].HeroID) {
					paneltwoImage.enabled = false;
					modelCloum [1].HttpMtModel = _httpMtModel [i];
				}
			} else {
				paneltwoImage.enabled = true;
			}
			if (modelCloum [2].HttpMtModel != null) {
				if (modelCloum [2].HttpMtModel.HeroID == _httpMtModel [i].HeroID) {
					panelThreeImage.enabled = false;
					modelCloum [2].HttpMtModel = _httpMtModel [i];
				}
			} else {
				panelThreeImage.enabled = true;
			}
		}
	}
}
