/*
 * Drives a hero-training panel: opening it posts the member id to the character endpoint, and the
 * callback parses every returned character into hero models, builds one scrolling tile per hero
 * and selects the requested one. Selecting a hero starts a coroutine that downloads its picture
 * and fills the introduction, performance and five card widgets from its model. A refresh reuses
 * the existing tiles, so it depends on an earlier full load having created them in the same order.
 * Each HTTP callback shows an error on failure and subscribes a retry handler to the popup, which
 * removes itself before reposting the saved request dictionary. Server character ids are
 * one-based, while hero models store them minus one; currentId keeps the one-based form.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;
using LitJson;
using System.Collections.Generic;

public class GameYuChengPanel:MonoBehaviour
{
		//used for http
		private HttpHandle hp;
		//used for getting data from http
		private Dictionary<string,string> dic;
		//Model for each hero
		private HttpHeroModel[] _httpHeroModels;
		//current playing hero model,used for yucheng
		private HttpHeroModel currentHeroModel;
		//the prefab for single hero model
		public GameObject YuchengHeroImage;
		//the picture shows on the right
		public Image HeroModelPic;
		//content rect
		public RectTransform content;
		//pop up controller
		public PopUpController popUpController;
		//introduction layer
		public HeroIntroductionLayer introductionLayer;
		//pop-up panel to use card item
		public GameObject useItemPanel;
		//5 cards
		public GameObject s_card;
		public GameObject m_card;
		public GameObject l_card;
		public GameObject ll_card;
		public GameObject z_card;
		//card nums
		public Text sNum;
		public Text mNum;
		public Text lNum;
		public Text llNum;
		public Text zNum;
		//performance
		public PerformanceLayer performanceLayer;
		//content and its parent
		public RectTransform contentRect;
		/// <summary>
		/// Its width is the visible viewport width that UpdateSwitchImage compares with the content
		/// width.
		/// </summary>
		public RectTransform parentRect;
		//swift two pics
		public Image switchToLeftImage;
		public Image switchToRightImage;
		//yucheng bar
		public YuchengBar yuchengBar;
		//hero image list
		public ArrayList heroImageGB;
		/// <summary>
		/// Enabled when the panel opens and disabled when it is closed or a training hero is
		/// confirmed.
		/// </summary>
		public Image bgPanel;
		//save the last hero index for choosing action
		private int lastHero;
		//current hero id
		private int currentId;
		private int refreshId;
		//for audioes
		public AudioSource audiosource;
		/// <summary>
		/// Looked up once in Awake: backclip plays on closing, okclip on confirming, updating and
		/// card clicks.
		/// </summary>
		private AudioClip backclip;
		private AudioClip okclip;

		private void Awake() {
			// Every request goes through this helper, so the main camera must carry an HttpHandle
			// before the panel is opened.
			hp = Camera.main.GetComponent<HttpHandle>();
			// The volume is copied here; DecideHero copies it again before playing, while the
			// other sounds use whatever was last set.
			audiosource.volume = AudioSourceController.Instance.totalVolume;
			backclip = BgmController.Instance.GetDefaultBgmByName("se21_Cancel");
			okclip = BgmController.Instance.GetDefaultBgmByName("se20_Button Tap");
		}
		private void Start ()
		{
	
		}

		//open the page,get data from Http
		public void openYuchengPanel (int characterId)
		{
				bgPanel.enabled = true;
				// Kept one-based so LoadData can compare it directly with each characterId to
				// choose which tile to select.
				currentId = characterId;

				// The dictionary is kept in a field so a retry handler can repost exactly the same
				// request.
				dic = new Dictionary<string, string> ();
				Player player = PlayerController.Instance.getPlayer ();
				dic.Add ("memberId", player.MemberId.ToString ());
				// LoadData handles the reply; the loading popup is shown right after posting and
				// closed by the callback.
				hp.HTTPPost (hp.GetMemberCharacter (), dic, LoadData);

				popUpController.SetLoadingStatus();

		}
		//used for updating yucheng data after finishing enhancement
		public void loadYucheng (int characterId)
		{
				// Sends the same member request as opening, but routes the reply to RefreshData,
				// which updates existing tiles instead of rebuilding them.
				dic = new Dictionary<string, string> ();
				Player player = PlayerController.Instance.getPlayer ();
				dic.Add ("memberId", player.MemberId.ToString ());
				hp.HTTPPost (hp.GetMemberCharacter (), dic, RefreshData);

				popUpController.SetLoadingStatus();
		}
	    //read current id
		public void refreshYuchengCharacter()
		{
			// Reloads for the hero last selected, whose one-based id HitHero stores in currentId.
			loadYucheng(currentId);
		}

		private void httpRefreshRetry(object sender,EventArgs e)
		{
			// The handler unsubscribes itself before reposting, so a further failure subscribes it
			// again once instead of stacking handlers.
			popUpController.retry -= new EventHandler(httpRefreshRetry);
			hp.HTTPPost (hp.GetMemberCharacter (), dic, RefreshData);
			popUpController.SetLoadingStatus();
		}

		private void httpRetry(object sender,EventArgs e)
		{
			// Same pattern as the refresh retry, but the reply goes back to LoadData so tiles are
			// rebuilt.
			popUpController.retry -= new EventHandler(httpRetry);
			hp.HTTPPost (hp.GetMemberCharacter (), dic, LoadData);
			popUpController.SetLoadingStatus();
		}

		#region Load Data from Http
		//callback for loading data
		private void LoadData (string mContent)
		{
				// A reply without the text "status" is treated as a transport failure and shown
				// verbatim in the else branch.
				if (mContent.Contains ("status")) {
						JsonData mData = JsonMapper.ToObject (mContent);
						// Skill name and description come from this local list, indexed by the
						// zero-based character id, so an id outside its range throws.
						ArrayList heroSkillmodel = HeroSelectorController.Instance.heroSkillmodel;
						// Status is compared by its string form, which for a JSON true is "True".
						if (mData ["status"].ToString () == "True") {
							//retry policy
							popUpController.retry -= new EventHandler(httpRetry);
								Debug.Log (mContent);
								JsonData characters = mData ["data"];
								Debug.Log (characters.Count);
								// The array is replaced on each load, and the tiles built below
								// point at these new objects.
								_httpHeroModels = new HttpHeroModel[characters.Count];
								// Stays 0 when no character matches currentId, so the first hero
								// is selected by default.
								int currentHeroOrder = 0;
								//for each hero
								for (int i = 0; i < characters.Count; i++) {
										// Each model stores characterId minus one, e.g. server id
										// 3 becomes HeroID 2, which also indexes heroSkillmodel
										// and is later cast to CharacterType.
										_httpHeroModels [i] = new HttpHeroModel (
		                                                         int.Parse (characters [i] ["characterData"] ["characterId"].ToString ()) - 1,
		                                                         characters [i] ["characterData"] ["characterName"].ToString (), 
		                                                         int.Parse (characters [i] ["level"].ToString ()),
		                                                         int.Parse (characters [i] ["totalExp"].ToString ()),
		                                                         int.Parse (characters [i] ["exp"].ToString ()),
		                                                         ((HeroSkillModel)heroSkillmodel [int.Parse (characters [i] ["characterData"] ["characterId"].ToString ()) - 1]).SkillName,
		                                                         ((HeroSkillModel)heroSkillmodel [int.Parse (characters [i] ["characterData"] ["characterId"].ToString ()) - 1]).SkillDes,
		                                                         int.Parse (characters [i] ["skillLevel"].ToString ()),
																 int.Parse (characters [i] ["performanceLevel"].ToString ()),
																 int.Parse (characters [i] ["staminaLevel"].ToString ()),
		                                                         float.Parse (characters [i] ["skillExp"].ToString ()), 
																 float.Parse (characters [i] ["performanceExp"].ToString ()), 
																 float.Parse (characters [i] ["staminaExp"].ToString ()), 
		                                                         int.Parse (characters [i] ["scount"].ToString ()),
		                                                         int.Parse (characters [i] ["mcount"].ToString ()),
		                                                         int.Parse (characters [i] ["lcount"].ToString ()),
		                                                         int.Parse (characters [i] ["llCount"].ToString ()),
		                                                         int.Parse (characters [i] ["zcount"].ToString ()));
										// Compared with the raw one-based id, because currentId
										// holds that form.
										if (int.Parse (characters [i] ["characterData"] ["characterId"].ToString ()) == currentId) {
												currentHeroOrder = i;
										}
			
								}
								#region objects
								// Tiles are 263 units apart, so the content width is 263 per hero
								// plus 13, e.g. 4 heroes give 1065.
								int count = _httpHeroModels.Length;
								//set content width
								content.sizeDelta = new Vector2 (263 * count + 13, 0);
								// Tiles from an earlier load are destroyed before the list is
								// rebuilt, so reopening does not stack duplicates.
								if (heroImageGB != null) foreach (GameObject old in heroImageGB) Destroy (old);
								heroImageGB = new ArrayList ();

								//set Scroll rect
								float position;
								// Tiles sit at y -1 when there are three or fewer, and at -7.5
								// when there are more.
								if (count <= 3) {
										position = -1f;
								} else {
										position = -7.5f;
								}
								// Tile i is centered at x 138 + 263 * i, e.g. the third tile (i =
								// 2) at 664, and is named Hero followed by its index.
								for (int i = 0; i < count; i++) {
										GameObject go = Instantiate (YuchengHeroImage);
										// Parenting comes before setting the anchored position so
										// that position is measured inside content.
										go.transform.parent = content;
										go.GetComponent<RectTransform> ().anchoredPosition3D = new Vector3 (138 + i * 263, position, 0);
										go.transform.localScale = new Vector3 (0.97416f, 0.97416f, 0.97416f);
										// Each tile carries its model, which HitHero, DecideHero
										// and RefreshData later use to match or update tiles.
										go.GetComponent<HttpYuchengPlayerChoose> ().HttpHeroModel = _httpHeroModels [i];
										go.name = "Hero" + i;
										heroImageGB.Add (go);
								}
								//shut off guide switch
								if (count <= 3) {
										// With three or fewer tiles there is nothing to scroll to,
										// so both arrow hints are hidden; otherwise
										// UpdateSwitchImage sets them.
										switchToLeftImage.enabled = false;
										switchToRightImage.enabled = false;
								}
								// Content is moved back to its start so a reopened panel shows the
								// first tiles.
								content.localPosition = new Vector3 (0, 0, 0);
								//set current hero
								HitHero (_httpHeroModels [currentHeroOrder]);
								#endregion
								// The loading popup closes only after the tiles and the selection
								// are in place.
								popUpController.CloseStatus();
						} else {
								// On a server-side failure its message is shown and httpRetry is
								// subscribed to the popup's retry action.
								popUpController.SetErrorStatus(mData["data"]["msg"].ToString());
								popUpController.retry += new EventHandler(httpRetry);
								Debug.Log (mContent);
						}
				} else {
						// A reply with no status text is shown as-is, with the same retry path.
						popUpController.SetErrorStatus(mContent);
						popUpController.retry += new EventHandler(httpRetry);
				}
		}



		//callback for refreshing
		private void RefreshData (string mContent)
		{
				// Creates no tiles: the new models are written into heroImageGB by index, so the
				// reply must list heroes in the same count and order as the last full load.
				if (mContent.Contains ("status")) {
						JsonData mData = JsonMapper.ToObject (mContent);
						ArrayList heroSkillmodel = HeroSelectorController.Instance.heroSkillmodel;
						if (mData ["status"].ToString () == "True") {
							popUpController.retry -= new EventHandler(httpRefreshRetry);
								Debug.Log (mContent);
								JsonData characters = mData ["data"];
								Debug.Log (characters.Count);
								// The model array is replaced, so currentHeroModel is reassigned
								// below to the matching new object.
								_httpHeroModels = new HttpHeroModel[characters.Count];
								for (int i = 0; i < characters.Count; i++) {
										_httpHeroModels [i] = new HttpHeroModel (
		                                                         int.Parse (characters [i] ["characterData"] ["characterId"].ToString ()) - 1,
		                                                         characters [i] ["characterData"] ["characterName"].ToString (), 
		                                                         int.Parse (characters [i] ["level"].ToString ()),
		                                                         int.Parse (characters [i] ["totalExp"].ToString ()),
		                                                         int.Parse (characters [i] ["exp"].ToString ()),
		                                                         ((HeroSkillModel)heroSkillmodel [int.Parse (characters [i] ["characterData"] ["characterId"].ToString ()) - 1]).SkillName,
		                                                         ((HeroSkillModel)heroSkillmodel [int.Parse (characters [i] ["characterData"] ["characterId"].ToString ()) - 1]).SkillDes,
		                                                         int.Parse (characters [i] ["skillLevel"].ToString ()),
				                                                 int.Parse (characters [i] ["performanceLevel"].ToString ()),
				                                                 int.Parse (characters [i] ["staminaLevel"].ToString ()),
		                                                         float.Parse (characters [i] ["skillExp"].ToString ()), 
				                                                 float.Parse (characters [i] ["performanceExp"].ToString ()), 
				                                                 float.Parse (characters [i] ["staminaExp"].ToString ()), 
		                                                         int.Parse (characters [i] ["scount"].ToString ()),
		                                                         int.Parse (characters [i] ["mcount"].ToString ()),
		                                                         int.Parse (characters [i] ["lcount"].ToString ()),
		                                                         int.Parse (characters [i] ["llCount"].ToString ()),
		                                                         int.Parse (characters [i] ["zcount"].ToString ()));
										// Only the hero matched by currentId becomes
										// currentHeroModel and has its widgets redrawn; tile
										// highlights are left as they were.
										if (int.Parse (characters [i] ["characterData"] ["characterId"].ToString ()) == currentId) {
												currentHeroModel=_httpHeroModels [i];
												StartCoroutine (LoadHeroInfo (_httpHeroModels [i]));
										}
										// When this hero is the player's training character, its
										// cached level and total experience are updated as well.
										if (int.Parse (characters [i] ["characterData"] ["characterId"].ToString ()) == PlayerController.Instance.getPlayer().TrainCharacterId) {
												PlayerController.Instance.getPlayer().TrainCharacterExp=int.Parse(characters [i] ["totalExp"].ToString());
												PlayerController.Instance.getPlayer().TrainCharacterLv=int.Parse(characters [i] ["level"].ToString());
										}
										((GameObject)heroImageGB [i]).GetComponent<HttpYuchengPlayerChoose> ().HttpHeroModel = _httpHeroModels [i];
								}
								popUpController.CloseStatus();
						} else {
								popUpController.SetErrorStatus(mData["data"]["msg"].ToString());
								// A failed refresh retries through httpRefreshRetry, which sends
								// the answer back to RefreshData.
								popUpController.retry += new EventHandler(httpRefreshRetry);
								Debug.Log (mContent);
						}
				} else {
						popUpController.SetErrorStatus(mContent);
						popUpController.retry += new EventHandler(httpRefreshRetry);
					
				}
		}
		#endregion
		#region pic selector
		//be called when worrior is clicked.
		private void HitHero (HttpHeroModel model)
		{
				// The coroutine fills the widgets after the download, but currentHeroModel is set
				// now, so highlighting and card clicks use the new hero at once.
				StartCoroutine (LoadHeroInfo (model));
				currentHeroModel = model;
				// Tiles whose model HeroID equals the chosen one get the selected picture; every
				// other tile gets its normal picture.
				foreach (GameObject go in heroImageGB) {
						if (go.GetComponent<HttpYuchengPlayerChoose> ().HttpHeroModel.HeroID == currentHeroModel.HeroID) {
								go.GetComponent<HttpYuchengPlayerChoose> ().setSelectedPic ();
						}else {
								go.GetComponent<HttpYuchengPlayerChoose> ().setNormalPic ();
						}
						
				}

				// Back to the one-based form, e.g. HeroID 2 gives 3, matching what the server
				// sends.
				currentId = currentHeroModel.HeroID + 1;
		}
		#endregion
		#region coroutines
		//read from internet the data
		private IEnumerator LoadHeroInfo (HttpHeroModel model)
		{
				// Start a download of the given URL

				WWW www = new WWW (model.HeroPicUrl);


				// Suspends until the download finishes; on error the old picture stays and the
				// error is only logged.
				yield return www;
				if (www.error != null) {
						Debug.Log (www.error.ToString ());
				} else {
						Texture2D texture = www.texture;
						// The sprite spans the whole texture with a centered pivot.
						Sprite mSprite = Sprite.Create (texture, new Rect (0.0f, 0.0f, texture.width, texture.height), new Vector2 (0.5f, 0.5f));
						HeroModelPic.sprite = mSprite;
				}
				// The download is disposed either way, and the widgets below are filled whether or
				// not the picture loaded.
				www.Dispose ();
				// The introduction gets the name, the level and a level progress value computed
				// from total experience and level.
				introductionLayer.setDetail (model.HeroName, model.HeroLevel, HeroLvHelper.getLvPercent (model.TotalExp, model.HeroLevel));
				// Experience values are floats in the hero model and are truncated to int for the
				// train model.
				HttpTrainModel mtModel = new HttpTrainModel (
	                                         model.HeroID,
	                                         model.HeroLevel,
	                                         model.CurrentEXP,
	                                         (int)model.StaminaEXP,
	                                         (int)model.SkillEXP,
	                                         (int)model.PerformanceEXP,
	                                         model.StaminaLevel,
	                                         model.PerformanceLevel,
	                                         model.SkillLevel);
				performanceLayer.setInitial (mtModel);
				// Each of the five cards gets the hero as a CharacterType from the zero-based
				// HeroID, its item type and the count held.
				s_card.GetComponent<Card> ().SetItem ((CharacterType)model.HeroID, ItemType.S, model.Scount);
				m_card.GetComponent<Card> ().SetItem ((CharacterType)model.HeroID, ItemType.M, model.Mcount);
				l_card.GetComponent<Card> ().SetItem ((CharacterType)model.HeroID, ItemType.L, model.Lcount);
				ll_card.GetComponent<Card> ().SetItem ((CharacterType)model.HeroID, ItemType.LL, model.Llcount);
				z_card.GetComponent<Card> ().SetItem ((CharacterType)model.HeroID, ItemType.Z, model.Zcount);
		}
		#endregion
		#region Yucheng
		/**
		 * decide to change hero
		 */
		public void DecideHero ()
		{
				// Makes the chosen hero's tile button non-interactive and every other tile
				// interactive again; no request is sent here.
				audiosource.volume = AudioSourceController.Instance.totalVolume;
				audiosource.PlayOneShot(okclip);
				foreach (GameObject go in heroImageGB) {
						if (go.GetComponent<HttpYuchengPlayerChoose> ().HttpHeroModel.HeroID == currentHeroModel.HeroID) {
								go.GetComponent<Button> ().interactable = false;
						} else {
								go.GetComponent<Button> ().interactable = true;
						}
		
				}
		}

		public void updateYuchengCharacter ()
		{
				dic=new Dictionary<string,string>();
				Player player=PlayerController.Instance.getPlayer();
				dic.Add ("memberId", player.MemberId.ToString ());
				// Sends the current hero's one-based id to make it the training character.
				dic.Add ("characterId", (currentHeroModel.HeroID + 1).ToString ());
	
		
				hp.HTTPPost (hp.GetUpdateTrainCharacter (), dic, UpdateCallback);
				popUpController.SetLoadingStatus();
				audiosource.PlayOneShot(okclip);
				bgPanel.enabled = false;
				// The close animation starts at once, while UpdateCallback handles the reply
				// later.
				this.gameObject.GetComponent<Animator>().SetTrigger("close");
		}

		private void httpUpdateRetry(object sender,EventArgs e)
		{
			// Reposts the saved dictionary, so the retry asks for the same training character as
			// the first attempt.
			popUpController.retry -= new EventHandler(httpUpdateRetry);
			hp.HTTPPost (hp.GetUpdateTrainCharacter (), dic, UpdateCallback);
			popUpController.SetLoadingStatus();
		}

//callback for updating the yucheng character
		private void UpdateCallback (string mContent)
		{
				if (mContent.Contains ("status")) {
						JsonData mData = JsonMapper.ToObject (mContent);
						if (mData ["status"].ToString () == "True") {
							popUpController.retry -= new EventHandler(httpUpdateRetry);
								Debug.Log (mContent);
								JsonData data = mData ["data"];
								Player player=PlayerController.Instance.getPlayer();
								// The player's training character is taken from the server reply,
								// not from the id sent, and the bar picture follows it.
								player.TrainCharacterId=int.Parse(data["trainCharacter"]["characterId"].ToString());
								player.TrainCharacterExp=int.Parse(data["trainCharacter"]["totalExp"].ToString());
								player.TrainCharacterLv=int.Parse(data["trainCharacter"]["level"].ToString());
							    yuchengBar.UpdateYuchengPic(player.TrainCharacterId);
								popUpController.CloseStatus();
						} else {
								popUpController.SetErrorStatus(mData["data"]["msg"].ToString());
								// A failed update retries through httpUpdateRetry until a reply
								// with a true status arrives.
								popUpController.retry += new EventHandler(httpUpdateRetry);
						}
				} else {
						popUpController.SetErrorStatus(mContent);
						popUpController.retry += new EventHandler(httpUpdateRetry);

				}
		}



		#endregion
		public void closePanel ()
		{
				// Plays the cancel sound and closes through the animator trigger without sending
				// any request.
				audiosource.PlayOneShot(backclip);
				bgPanel.enabled = false;
				this.gameObject.GetComponent<Animator>().SetTrigger("close");
		}

		public void UpdateSwitchImage (Vector2 v)
		{
				// The left arrow is hidden while content sits at or right of its start position, x
				// >= 0.
				if (contentRect.anchoredPosition3D.x >= 0) {
						switchToLeftImage.enabled=false;
				} else {
						switchToLeftImage.enabled=true;
				}
				// The right arrow hides once content reaches its leftmost scroll, with one unit of
				// slack, e.g. content 1065 wide in a 789-wide parent hides it at x <= -275.
				if (contentRect.anchoredPosition3D.x <= -(contentRect.sizeDelta.x - parentRect.sizeDelta.x) + 1) {
						switchToRightImage.enabled=false;
				} else {
						switchToRightImage.enabled=true;
				}
		}
	
		// Update is called once per frame
		void Update ()
		{
	
		}

		#region single itemEvent
		//s item click event
		public void sClick ()
		{
				// The use-item dialog opens only when the hero holds at least one S card; with
				// zero the click does nothing.
				if (currentHeroModel.Scount > 0) {
						audiosource.PlayOneShot(okclip);
						useItemPanel.GetComponent<UseItemPanel> ().setInitial ((CharacterType)currentHeroModel.HeroID, ItemType.S, currentHeroModel.Scount);
						useItemPanel.GetComponent<Animator>().SetTrigger("open");
				}
		}

		//ll item click event
		public void llClick ()
		{
				// Same as sClick for LL cards, gated on the LL count.
				if (currentHeroModel.Llcount > 0) {
						audiosource.PlayOneShot(okclip);
						useItemPanel.GetComponent<UseItemPanel> ().setInitial ((CharacterType)currentHeroModel.HeroID, ItemType.LL, currentHeroModel.Llcount);
						useItemPanel.GetComponent<Animator>().SetTrigger("open");
				}
		}
		//m item click event
		public void mClick ()
		{
				// Same as sClick for M cards, gated on the M count.
				if (currentHeroModel.Mcount > 0) {
						audiosource.PlayOneShot(okclip);
						useItemPanel.GetComponent<UseItemPanel> ().setInitial ((CharacterType)currentHeroModel.HeroID, ItemType.M, currentHeroModel.Mcount);
						useItemPanel.GetComponent<Animator>().SetTrigger("open");
				}
		}
		//l item click event
		public void lClick ()
		{
				// Same as sClick for L cards, gated on the L count.
				if (currentHeroModel.Lcount > 0) {
						audiosource.PlayOneShot(okclip);
						useItemPanel.GetComponent<UseItemPanel> ().setInitial ((CharacterType)currentHeroModel.HeroID, ItemType.L, currentHeroModel.Lcount);
						useItemPanel.GetComponent<Animator>().SetTrigger("open");
				}
		}
		//z item click event
		public void zClick ()
		{
				// Same as sClick for Z cards, gated on the Z count.
				if (currentHeroModel.Zcount > 0) {
						audiosource.PlayOneShot(okclip);
						useItemPanel.GetComponent<UseItemPanel> ().setInitial ((CharacterType)currentHeroModel.HeroID, ItemType.Z, currentHeroModel.Zcount);
						useItemPanel.GetComponent<Animator>().SetTrigger("open");
				}
		}
		#endregion
}
