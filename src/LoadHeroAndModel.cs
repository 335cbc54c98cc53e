/*
 * Starts a play session from the home screen by loading, in order, the player's hero, up to three
 * companion characters, their intimacy levels, the full owned-character list and the last-played
 * song, then opening the play or download scene. loadBegin starts the chain, and each HTTP
 * callback starts the next request only when the response reports success, so the steps run
 * strictly one after another. The shared fields modelCount, dict and _dict carry state between
 * these callbacks and their retry handlers. Any failure shows an error in popupController and
 * subscribes a matching retry handler that resends the same request.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;

public class LoadHeroAndModel : MonoBehaviour {
	/// <summary>
	/// Guards loadBegin against re-entry. It is set once a load starts, is not cleared on success
	/// or failure, and is reset only when the application regains focus.
	/// </summary>
	private bool load;
	private int num;
	/// <summary>
	/// HTTP helper taken from the main camera in Start; every request in this class goes through
	/// it, so Start must run before loadBegin.
	/// </summary>
	private HttpHandle hp;
	/// <summary>
	/// Request body for the owned-character list, kept apart from dict so httpRetry can resend it
	/// after LoadDefaultMusic has replaced dict.
	/// </summary>
	private Dictionary<string,string> _dict;
	/// <summary>
	/// Request body that the hero, default-companion, companion-list and music retry handlers
	/// resend. Each step overwrites it, so a retry always resends the latest request of that kind.
	/// </summary>
	private Dictionary<string,string> dict;
	public PopUpController popupController;

	/// <summary>
	/// Number of companion slots in use (1 to 3). chooseModel sets it, and LoadSelectModel,
	/// updateIntimacy, intimacyCallback and LoadData use it as the count of Mtmodel entries to fill
	/// or update.
	/// </summary>
	private int modelCount;

	/// <summary>
	/// Every character the member owns, rebuilt by LoadData from the latest list response.
	/// </summary>
	private HttpHeroModel[] _httpHeroModels;

    private SMSceneManager mSceneManager;

    public AudioSource homeBgmAudioSource;
	private AudioSource audiosource;

	// Use this for initialization
	void Start () {
		// Needs an object tagged GlobalBtnAudio with an AudioSource in the scene; loadBegin plays
		// its tap sounds through it.
		audiosource = GameObject.FindGameObjectWithTag("GlobalBtnAudio").GetComponent<AudioSource>();
		load = false;		
        mSceneManager = GameEnvironment.Instance.SceneManager;
		hp = Camera.main.gameObject.GetComponent<HttpHandle>();
		// The home background music is optional. When it is assigned, it takes the global volume.
		if(homeBgmAudioSource != null)
		{
			homeBgmAudioSource.volume = AudioSourceController.Instance.totalVolume;
		}
	}
		
	// Update is called once per frame
	void Update () {
	
	}
		
	private void OnApplicationFocus(bool focus)
	{
		// Regaining focus clears the guard, so a load that stalled or failed can be started again
		// by calling loadBegin.
		if(focus)
		{
			load = false;
		}
	}

	public void loadBegin()
	{
		// Ignores repeated calls while a load chain is in progress, for example a double tap on
		// the start button.
		if(load)
			return;
		// Plays the home layer's start sound when this object also has a GameHomeLayer, otherwise
		// a default button sound.
		if(GetComponent<GameHomeLayer>() != null)
		{
			audiosource.PlayOneShot(GetComponent<GameHomeLayer>().startBgm);
		}
		else
		{
			audiosource.PlayOneShot(BgmController.Instance.GetDefaultBgmByName("se20_Button Tap"));
		}

		// Set before any request is sent, so a second call made while waiting for the response
		// returns at the guard above.
		load = true;
		// With a default hero, no request is needed: the hero is set from its type and the chain
		// moves straight to the companions.
		if(HeroSelectorController.Instance.loadDefaultHero)
		{    
			HeroSelectorController.Instance.setHeroByType(HeroSelectorController.Instance.getHeroType());
			chooseModel();
		}
		else
		{    
			Player player = PlayerController.Instance.getPlayer();
			dict = new Dictionary<string, string>();
			dict.Add("memberId", player.MemberId.ToString());
			// The saved hero id is the server's one-based character id, with 1 used when none is
			// stored.
			dict.Add("characterId", PlayerPrefs.GetInt("currentHeroId", 1).ToString());
			hp.HTTPPost(hp.GetMemberCharacterInfo(), dict, LoadDefaultHero);
			// Shows the loading state until a callback closes it or replaces it with an error.
			popupController.SetLoadingStatus();
		}      
	}


	/// <summary>
	/// Builds the hero model from the single-character response and continues to chooseModel. On
	/// failure, it offers a retry of the same request.
	/// </summary>
	private void LoadDefaultHero(string mContent)
	{      
		Debug.Log(mContent);
		// A response without the word "status" is treated as a transport error, and its raw text
		// is shown as the message.
		if (mContent.Contains("status"))
		{         
			JsonData response = JsonMapper.ToObject(mContent);
			if (response["status"].ToString() == "True") {               
				ArrayList values = HeroSelectorController.Instance.heroSkillmodel;    
				// Server character ids are one-based, while HeroID and the heroSkillmodel index
				// are zero-based. For example, characterId 3 gives HeroID 2 and takes its skill
				// name and description from heroSkillmodel[2].
				HeroSelectorController.Instance.heroModel = new HttpHeroModel(int.Parse(response["data"]["characterData"]["characterId"].ToString())-1, response["data"]["characterData"]["characterName"].ToString(), int.Parse(response["data"]["level"].ToString()), int.Parse(response["data"]["totalExp"].ToString()), int.Parse(response["data"]["exp"].ToString()), ((HeroSkillModel)values[int.Parse(response["data"]["characterData"]["characterId"].ToString())-1]).SkillName, ((HeroSkillModel)values[int.Parse(response["data"]["characterData"]["characterId"].ToString())-1]).SkillDes, int.Parse(response["data"]["skillLevel"].ToString()), int.Parse(response["data"]["performanceLevel"].ToString()), int.Parse(response["data"]["staminaLevel"].ToString()),float.Parse(response["data"]["skillExp"].ToString()), float.Parse(response["data"]["performanceExp"].ToString()), float.Parse(response["data"]["staminaExp"].ToString()));
                
                HeroSelectorController.Instance.SetHero(HeroSelectorController.Instance.heroModel.HeroID);
				chooseModel();
			}
			else
			{
				popupController.SetErrorStatus(response["data"]["msg"].ToString());
				// The handler is added only on failure and removes itself when it runs, so each
				// error leads to at most one resend.
				popupController.retry += loadHeroRetry;
			}
		}
		else
		{
			popupController.SetErrorStatus(mContent);
			popupController.retry += loadHeroRetry;
		}
	}

	void loadHeroRetry(object sender, System.EventArgs e)
	{
		// Unsubscribes first so that a second failure, which subscribes again, does not leave two
		// copies of this handler attached.
		popupController.retry -= loadHeroRetry;
		hp.HTTPPost(hp.GetMemberCharacterInfo(), dict, LoadDefaultHero);
		popupController.SetLoadingStatus();
	}

	/// <summary>
	/// Decides how many companion slots to load and which request fills them. Every branch leads to
	/// updateIntimacy, either directly or through a callback.
	/// </summary>
	private void chooseModel()
	{
		// Called before loadDefaultModel is read, so that flag reflects the controller's state
		// after init.
		ModelSelectController.Instance.init();
		if( !ModelSelectController.Instance.loadDefaultModel)
		{
			// -1 means no companion has ever been saved. In that case character 2 is requested as
			// the single default companion.
			if(PlayerPrefs.GetInt("currentModelId1", -1) == -1)
			{
				modelCount = 1;
				dict = new Dictionary<string, string>();
				Player player = PlayerController.Instance.getPlayer();
				dict.Add("memberId", player.MemberId.ToString());
				dict.Add("characterId", "2");
				hp.HTTPPost(hp.GetMemberCharacterInfo(), dict, LoadDefaultModel);
				popupController.SetLoadingStatus();
			}
			else
			{
				// Slots are checked from the highest down. With slots 1 and 3 saved but slot 2
				// empty, modelCount is 3, and slot 2's lookup in LoadSelectModel uses -1.
				if(PlayerPrefs.GetInt("currentModelId3", -1) != -1)
				{
					modelCount = 3;
				}
				else if(PlayerPrefs.GetInt("currentModelId2", -1) != -1)
				{
					modelCount = 2;
				}
				else
				{
					modelCount = 1;
				}
				dict = new Dictionary<string, string>();

				Player player = PlayerController.Instance.getPlayer();
				dict.Add("memberId", player.MemberId.ToString());

				// The character list needs only the member id. LoadSelectModel then picks each
				// saved companion out of the returned array.
				hp.HTTPPost(hp.GetMemberCharacter(), dict, LoadSelectModel);
				popupController.SetLoadingStatus();
			}
		}
		else
		{
			// No request is made in this branch. updateIntimacy reads Mtmodel[0] straight away, so
			// that slot must already hold a model.
			modelCount = 1;
			updateIntimacy();
		}

	}

	/// <summary>
	/// Fills companion slot 0 from the single-character response for character 2, then continues to
	/// updateIntimacy.
	/// </summary>
	private void LoadDefaultModel(string mContent)
	{
		Debug.Log(mContent);
		if (mContent.Contains("status"))
		{        
			JsonData response = JsonMapper.ToObject(mContent);
			if (response["status"].ToString() == "True") {
				JsonData data = response["data"];
				ArrayList values = HeroSelectorController.Instance.heroSkillmodel;    
				// Uses the shorter HttpHeroModel constructor, because the single-character
				// response is read without the scount, mcount, lcount, llCount and zcount fields.
				ModelSelectController.Instance.Mtmodel[0] = new HttpHeroModel(int.Parse(data["characterData"]["characterId"].ToString())-1, data["characterData"]["characterName"].ToString(), int.Parse(data["level"].ToString()), int.Parse(data["totalExp"].ToString()), int.Parse(data["exp"].ToString()), ((HeroSkillModel)values[int.Parse(data["characterData"]["characterId"].ToString())-1]).SkillName, ((HeroSkillModel)values[int.Parse(data["characterData"]["characterId"].ToString())-1]).SkillDes, int.Parse(data["skillLevel"].ToString()), int.Parse(data["performanceLevel"].ToString()), int.Parse(data["staminaLevel"].ToString()),float.Parse(data["skillExp"].ToString()), float.Parse(data["performanceExp"].ToString()), float.Parse(data["staminaExp"].ToString()));
				// Refreshes the companion display after the slot changes, before intimacy is
				// requested.
				ModelSelectController.Instance.refreshModel();
				updateIntimacy();
			}
			else
			{
				popupController.SetErrorStatus(response["data"]["msg"].ToString());
				popupController.retry += loadModelRetry;
			}
		}
		else
		{
			popupController.SetErrorStatus(mContent);
			popupController.retry += loadModelRetry;
		}
	}

	/// <summary>
	/// Resends the request with dict, which at this point still holds memberId and characterId 2
	/// from chooseModel.
	/// </summary>
	void loadModelRetry(object sender, System.EventArgs e)
	{
		popupController.retry -= loadModelRetry;
		hp.HTTPPost(hp.GetMemberCharacterInfo(), dict, LoadDefaultModel);
		popupController.SetLoadingStatus();
	}

	/// <summary>
	/// Searches the owned-character array for a server (one-based) character id and returns its
	/// position. When there is no match, including the -1 used for an unsaved slot, it returns 0,
	/// so the first character in the list fills that slot.
	/// </summary>
	private int GetModelIndex(JsonData characters, int id)
	{
		for(int i = 0; i < characters.Count;i ++)
		{
			if(int.Parse(characters[i]["characterData"]["characterId"].ToString()) == id)
			{
				return i;
			}
		}

		return 0;
	}

	/// <summary>
	/// Fills companion slots 0 to modelCount-1 from the owned-character list, matching each slot's
	/// saved id, then refreshes the display and continues to updateIntimacy.
	/// </summary>
	private void LoadSelectModel(string mContent)
	{
		Debug.Log(mContent);
		if (mContent.Contains("status"))
		{        
			JsonData response = JsonMapper.ToObject(mContent);
			if (response["status"].ToString() == "True") {
				JsonData data = response["data"];
				int index;
				ArrayList values = HeroSelectorController.Instance.heroSkillmodel;  
				// Each branch fills one more slot than the one before it. Slot n always reads
				// PlayerPrefs key currentModelId(n+1).
				if(modelCount == 1)
				{
					index = GetModelIndex(data, PlayerPrefs.GetInt("currentModelId1", -1));
					ModelSelectController.Instance.Mtmodel[0] = new HttpHeroModel(int.Parse(data[index]["characterData"]["characterId"].ToString())-1, data[index]["characterData"]["characterName"].ToString(), int.Parse(data[index]["level"].ToString()), int.Parse(data[index]["totalExp"].ToString()), int.Parse(data[index]["exp"].ToString()), ((HeroSkillModel)values[int.Parse(data[index]["characterData"]["characterId"].ToString())-1]).SkillName, ((HeroSkillModel)values[int.Parse(data[index]["characterData"]["characterId"].ToString())-1]).SkillDes, int.Parse(data[index]["skillLevel"].ToString()), int.Parse(data[index]["performanceLevel"].ToString()), int.Parse(data[index]["staminaLevel"].ToString()),float.Parse(data[index]["skillExp"].ToString()), float.Parse(data[index]["performanceExp"].ToString()), float.Parse(data[index]["staminaExp"].ToString()), int.Parse(data[index]["scount"].ToString()), int.Parse(data[index]["mcount"].ToString()), int.Parse(data[index]["lcount"].ToString()), int.Parse(data[index]["llCount"].ToString()), int.Parse(data[index]["zcount"].ToString()));
				}
				else if(modelCount == 2)
				{
					index = GetModelIndex(data, PlayerPrefs.GetInt("currentModelId1", -1));
					ModelSelectController.Instance.Mtmodel[0] = new HttpHeroModel(int.Parse(data[index]["characterData"]["characterId"].ToString())-1, data[index]["characterData"]["characterName"].ToString(), int.Parse(data[index]["level"].ToString()), int.Parse(data[index]["totalExp"].ToString()), int.Parse(data[index]["exp"].ToString()), ((HeroSkillModel)values[int.Parse(data[index]["characterData"]["characterId"].ToString())-1]).SkillName, ((HeroSkillModel)values[int.Parse(data[index]["characterData"]["characterId"].ToString())-1]).SkillDes, int.Parse(data[index]["skillLevel"].ToString()), int.Parse(data[index]["performanceLevel"].ToString()), int.Parse(data[index]["staminaLevel"].ToString()),float.Parse(data[index]["skillExp"].ToString()), float.Parse(data[index]["performanceExp"].ToString()), float.Parse(data[index]["staminaExp"].ToString()), int.Parse(data[index]["scount"].ToString()), int.Parse(data[index]["mcount"].ToString()), int.Parse(data[index]["lcount"].ToString()), int.Parse(data[index]["llCount"].ToString()), int.Parse(data[index]["zcount"].ToString()));
					index = GetModelIndex(data, PlayerPrefs.GetInt("currentModelId2", -1));
					ModelSelectController.Instance.Mtmodel[1] = new HttpHeroModel(int.Parse(data[index]["characterData"]["characterId"].ToString())-1, data[index]["characterData"]["characterName"].ToString(), int.Parse(data[index]["level"].ToString()), int.Parse(data[index]["totalExp"].ToString()), int.Parse(data[index]["exp"].ToString()), ((HeroSkillModel)values[int.Parse(data[index]["characterData"]["characterId"].ToString())-1]).SkillName, ((HeroSkillModel)values[int.Parse(data[index]["characterData"]["characterId"].ToString())-1]).SkillDes, int.Parse(data[index]["skillLevel"].ToString()), int.Parse(data[index]["performanceLevel"].ToString()), int.Parse(data[index]["staminaLevel"].ToString()),float.Parse(data[index]["skillExp"].ToString()), float.Parse(data[index]["performanceExp"].ToString()), float.Parse(data[index]["staminaExp"].ToString()), int.Parse(data[index]["scount"].ToString()), int.Parse(data[index]["mcount"].ToString()), int.Parse(data[index]["lcount"].ToString()), int.Parse(data[index]["llCount"].ToString()), int.Parse(data[index]["zcount"].ToString()));
				}
				else if(modelCount == 3)
				{
					index = GetModelIndex(data, PlayerPrefs.GetInt("currentModelId1", -1));
					ModelSelectController.Instance.Mtmodel[0] = new HttpHeroModel(int.Parse(data[index]["characterData"]["characterId"].ToString())-1, data[index]["characterData"]["characterName"].ToString(), int.Parse(data[index]["level"].ToString()), int.Parse(data[index]["totalExp"].ToString()), int.Parse(data[index]["exp"].ToString()), ((HeroSkillModel)values[int.Parse(data[index]["characterData"]["characterId"].ToString())-1]).SkillName, ((HeroSkillModel)values[int.Parse(data[index]["characterData"]["characterId"].ToString())-1]).SkillDes, int.Parse(data[index]["skillLevel"].ToString()), int.Parse(data[index]["performanceLevel"].ToString()), int.Parse(data[index]["staminaLevel"].ToString()),float.Parse(data[index]["skillExp"].ToString()), float.Parse(data[index]["performanceExp"].ToString()), float.Parse(data[index]["staminaExp"].ToString()), int.Parse(data[index]["scount"].ToString()), int.Parse(data[index]["mcount"].ToString()), int.Parse(data[index]["lcount"].ToString()), int.Parse(data[index]["llCount"].ToString()), int.Parse(data[index]["zcount"].ToString()));
					index = GetModelIndex(data, PlayerPrefs.GetInt("currentModelId2", -1));
					ModelSelectController.Instance.Mtmodel[1] = new HttpHeroModel(int.Parse(data[index]["characterData"]["characterId"].ToString())-1, data[index]["characterData"]["characterName"].ToString(), int.Parse(data[index]["level"].ToString()), int.Parse(data[index]["totalExp"].ToString()), int.Parse(data[index]["exp"].ToString()), ((HeroSkillModel)values[int.Parse(data[index]["characterData"]["characterId"].ToString())-1]).SkillName, ((HeroSkillModel)values[int.Parse(data[index]["characterData"]["characterId"].ToString())-1]).SkillDes, int.Parse(data[index]["skillLevel"].ToString()), int.Parse(data[index]["performanceLevel"].ToString()), int.Parse(data[index]["staminaLevel"].ToString()),float.Parse(data[index]["skillExp"].ToString()), float.Parse(data[index]["performanceExp"].ToString()), float.Parse(data[index]["staminaExp"].ToString()), int.Parse(data[index]["scount"].ToString()), int.Parse(data[index]["mcount"].ToString()), int.Parse(data[index]["lcount"].ToString()), int.Parse(data[index]["llCount"].ToString()), int.Parse(data[index]["zcount"].ToString()));
					index = GetModelIndex(data, PlayerPrefs.GetInt("currentModelId3", -1));
					ModelSelectController.Instance.Mtmodel[2] = new HttpHeroModel(int.Parse(data[index]["characterData"]["characterId"].ToString())-1, data[index]["characterData"]["characterName"].ToString(), int.Parse(data[index]["level"].ToString()), int.Parse(data[index]["totalExp"].ToString()), int.Parse(data[index]["exp"].ToString()), ((HeroSkillModel)values[int.Parse(data[index]["characterData"]["characterId"].ToString())-1]).SkillName, ((HeroSkillModel)values[int.Parse(data[index]["characterData"]["characterId"].ToString())-1]).SkillDes, int.Parse(data[index]["skillLevel"].ToString()), int.Parse(data[index]["performanceLevel"].ToString()), int.Parse(data[index]["staminaLevel"].ToString()),float.Parse(data[index]["skillExp"].ToString()), float.Parse(data[index]["performanceExp"].ToString()), float.Parse(data[index]["staminaExp"].ToString()), int.Parse(data[index]["scount"].ToString()), int.Parse(data[index]["mcount"].ToString()), int.Parse(data[index]["lcount"].ToString()), int.Parse(data[index]["llCount"].ToString()), int.Parse(data[index]["zcount"].ToString()));
				}
				// Runs once, after all slots for the current modelCount are filled.
				ModelSelectController.Instance.refreshModel();
				updateIntimacy();
			}
			else
			{
				popupController.SetErrorStatus(response["data"]["msg"].ToString());
				popupController.retry += loadSelectModelRetry;
			}
		}
		else
		{
			popupController.SetErrorStatus(mContent);
			popupController.retry += loadSelectModelRetry;
		}
	}

	void loadSelectModelRetry(object sender, System.EventArgs e)
	{
		popupController.retry -= loadSelectModelRetry;
		hp.HTTPPost(hp.GetMemberCharacter(), dict, LoadSelectModel);
		popupController.SetLoadingStatus();
	}


	/// <summary>
	/// Asks the server for the intimacy between the hero and each companion. The local dict here
	/// hides the field of the same name, so the dict field used by the retry handlers is left
	/// unchanged.
	/// </summary>
	private void updateIntimacy()
	{
		num = 0;
		Dictionary<string, string> dict = new Dictionary<string, string>();
		Player player = PlayerController.Instance.getPlayer();
		dict.Add("memberId", player.MemberId.ToString());
		// Builds keys character1Id to characterNId. For example, with modelCount 2 and companion
		// HeroIDs 0 and 4, the keys are character1Id=1 and character2Id=5.
		for(int i = 0; i < modelCount;i ++)
		{
			// Adds 1 to turn the zero-based HeroID back into the server's one-based character id.
			dict.Add("character"+(i+1)+"Id", (ModelSelectController.Instance.Mtmodel[i].HeroID+1).ToString());            
		}
		dict.Add("heroCharacterId", (HeroSelectorController.Instance.heroModel.HeroID+1).ToString());        
		hp.HTTPPost(hp.GetAllIntimacyValue(), dict, intimacyCallback);
	}

	/// <summary>
	/// Stores an intimacy level for each used companion slot, then requests the full character
	/// list.
	/// </summary>
	private void intimacyCallback(string mContent)
	{
		Debug.Log(mContent);
		if (mContent.Contains("status"))
		{         
			JsonData response = JsonMapper.ToObject(mContent);	
			if (response["status"].ToString() == "True") {
				for(int i = 0; i < modelCount;i ++)
				{
					// The response holds one entry per slot, memberCharacter1IntimacyData and so
					// on, numbered like the request keys. Its point value is turned into a level
					// by HeroSelectorController.
					int level = HeroSelectorController.Instance.getIntimacyLevel(float.Parse(response["data"]["memberCharacter"+(i+1)+"IntimacyData"]["point"].ToString()));
					ModelSelectController.Instance.Mtmodel[i].HeroQinmidu = level;
				}
				// Continues only after every slot has its level. LoadData later copies these
				// levels onto the replacement models.
				updateSingleton();
			}
			else
			{
				popupController.SetErrorStatus(response["data"]["msg"].ToString());
				popupController.retry += RetryUpdateIntimacy;
			}
		}
		else
		{
			popupController.SetErrorStatus(mContent);
			popupController.retry += RetryUpdateIntimacy;
		}
	}

	/// <summary>
	/// Rebuilds the whole request through updateIntimacy instead of resending a stored dict,
	/// because that request body is never kept in a field.
	/// </summary>
	void RetryUpdateIntimacy(object sender, System.EventArgs e)
	{
		popupController.retry -= RetryUpdateIntimacy;
		updateIntimacy();
		popupController.SetLoadingStatus();
	}

	/// <summary>
	/// Requests every character the member owns. The body goes into _dict so httpRetry can resend
	/// it later.
	/// </summary>
	private void updateSingleton()
	{
		_dict = new Dictionary<string, string>();
		Player player = PlayerController.Instance.getPlayer();
		_dict.Add("memberId", player.MemberId.ToString());
		hp.HTTPPost(hp.GetMemberCharacter(), _dict, LoadData);
		popupController.SetLoadingStatus();
	}

	/// <summary>
	/// Replaces the hero and companion models with full records from the owned-character list, then
	/// starts loading the last-played song.
	/// </summary>
	private void LoadData(string mContent)
	{
		if (mContent.Contains("status"))
		{
			JsonData response = JsonMapper.ToObject(mContent);
			ArrayList heroListValues = HeroSelectorController.Instance.heroSkillmodel;        
			if (response["status"].ToString() == "True") {
				Debug.Log(mContent);
				JsonData data = response["data"];
				Debug.Log(data.Count);
				// The array is rebuilt at the size of the response on every successful call.
				_httpHeroModels = new HttpHeroModel[data.Count];
				for (int i = 0; i < data.Count; i++){
					_httpHeroModels[i] = new HttpHeroModel(int.Parse(data[i]["characterData"]["characterId"].ToString())-1, data[i]["characterData"]["characterName"].ToString(), int.Parse(data[i]["level"].ToString()), int.Parse(data[i]["totalExp"].ToString()), int.Parse(data[i]["exp"].ToString()), ((HeroSkillModel)heroListValues[int.Parse(data[i]["characterData"]["characterId"].ToString())-1]).SkillName, ((HeroSkillModel)heroListValues[int.Parse(data[i]["characterData"]["characterId"].ToString())-1]).SkillDes, int.Parse(data[i]["skillLevel"].ToString()),int.Parse(data[i]["performanceLevel"].ToString()), int.Parse(data[i]["staminaLevel"].ToString()),float.Parse(data[i]["skillExp"].ToString()), float.Parse(data[i]["performanceExp"].ToString()), float.Parse(data[i]["staminaExp"].ToString()), int.Parse(data[i]["scount"].ToString()), int.Parse(data[i]["mcount"].ToString()), int.Parse(data[i]["lcount"].ToString()), int.Parse(data[i]["llCount"].ToString()), int.Parse(data[i]["zcount"].ToString()));
					// The hero is matched by HeroID, and the full record then becomes both the
					// hero model and the current hero model.
					if(_httpHeroModels[i].HeroID == HeroSelectorController.Instance.heroModel.HeroID)
					{
						HeroSelectorController.Instance.heroModel = _httpHeroModels[i];
						HeroSelectorController.Instance.currentheroModel = _httpHeroModels[i];
					}
					// A character can match more than one companion slot if the same id was saved
					// in several slots, and each matching slot is replaced.
					for(int j = 0; j < modelCount;j ++)
					{
						if(_httpHeroModels[i].HeroID == ModelSelectController.Instance.Mtmodel[j].HeroID)
						{
							// The new model comes straight from the response and does not carry
							// the level set by intimacyCallback, so the level is saved first and
							// copied onto it.
							int level = ModelSelectController.Instance.Mtmodel[j].HeroQinmidu;
							ModelSelectController.Instance.Mtmodel[j] = _httpHeroModels[i];
							ModelSelectController.Instance.Mtmodel[j].HeroQinmidu = level;
						}
					}
				}
				// When no song has been played before, song 1 is requested. Otherwise the saved
				// lastMusic id is used.
				if(PlayerPrefs.GetInt("lastMusic", -1)==-1)
				{
					LoadDefaultMusic(1);
				}
				else
				{
						LoadDefaultMusic(PlayerPrefs.GetInt("lastMusic", 1));
				}


			}
			else
			{
				popupController.SetErrorStatus(response["data"]["msg"].ToString());
				popupController.retry += httpRetry;
				Debug.Log(mContent);
			}
		}
		else
		{
			popupController.SetErrorStatus(mContent);
			popupController.retry += httpRetry;
		}
	}


	/// <summary>
	/// Requests the details of one song for the member and hands the result to LoadedDefault.
	/// </summary>
	private void LoadDefaultMusic(int musicId)
	{
		// dict is overwritten here and reused by RetryLoadDefault. Any earlier retry that depends
		// on dict must already be resolved by this point.
		dict = new Dictionary<string, string>();
		dict.Add("musicId", musicId+"");
		Player player = PlayerController.Instance.getPlayer();
		dict.Add("memberId", player.MemberId.ToString());
		hp.HTTPPost(hp.GetMusicInfo(), dict, LoadedDefault);
		popupController.SetLoadingStatus();
	}
	/// <summary>
	/// Builds the song model and opens the play scene when the locally stored audio and chart paths
	/// match this song's, or the download scene when they do not.
	/// </summary>
	private void LoadedDefault(string mContent)
	{
		Debug.Log(mContent);
		if (mContent.Contains("status"))
		{        
			JsonData response = JsonMapper.ToObject(mContent);
			if (response["status"].ToString() == "True") {
				// Closes the loading popup before the scene change. In the failure branches below
				// it is replaced by an error instead.
				popupController.CloseStatus();
				JsonData jd = response["data"];
				MusicModel model =new MusicModel(int.Parse(jd["musicId"].ToString()), jd["musicName"].ToString(), jd["description"].ToString(),jd["pictureUrl"].ToString(), jd["detailPictureUrl"].ToString(), jd["url"].ToString(),jd["easyUrl"].ToString(), jd["shortUrl"].ToString(), jd["configUrlEasy"].ToString(), jd["configUrlNormal"].ToString(), jd["configUrlHard"].ToString(), jd["configUrlSpecial"].ToString(), jd["createDt"].ToString(), jd["points"].ToString(), int.Parse(jd["lastScoreEasy"].ToString()), int.Parse(jd["lastStarEasy"].ToString()), int.Parse(jd["isPlayedEasy"].ToString()), int.Parse(jd["lastScoreNormal"].ToString()), int.Parse(jd["lastStarNormal"].ToString()), int.Parse(jd["isPlayedNormal"].ToString()), int.Parse(jd["lastScoreHard"].ToString()), int.Parse(jd["lastStarHard"].ToString()), int.Parse(jd["isPlayedHard"].ToString()), int.Parse(jd["lastScoreSpecial"].ToString()), int.Parse(jd["lastStarSpecial"].ToString()), int.Parse(jd["isPlayedSpecial"].ToString()), int.Parse(jd["bestScoreEasy"].ToString()), int.Parse(jd["bestScoreNormal"].ToString()), int.Parse(jd["bestScoreHard"].ToString()), int.Parse(jd["bestScoreSpecial"].ToString()), int.Parse(jd["characterId"].ToString()), float.Parse(jd["bonus"].ToString()));
	            // With no song played before, the difficulty-1 keys easymusic1 and easyconfig1 are
	            // checked, and the level still comes from lastMusicLevel with a default of 0.
	            if(PlayerPrefs.GetInt("lastMusic", -1) == -1)
	            {
					if(PlayerPrefs.GetString("easymusic1",string.Empty) == model.MusicEasyPath && PlayerPrefs.GetString("easyconfig1",string.Empty) == model.ConfigUrlEasy)
					{
						MusicSelectorController.Instance.SetLevel(PlayerPrefs.GetInt("lastMusicLevel", 0));
			           	MusicSelectorController.Instance.SetMusicID(model.MusicId);
		            	MusicSelectorController.Instance.CurrentMusicModel = model;
		            	// Both stored values match, so the files are treated as already present
		            	// and the play scene opens directly.
		            	mSceneManager.LoadScreen(SceneName.SceneNameWithType(SceneType.SceneType_Play));
					}
					else
					{
						MusicSelectorController.Instance.SetLevel(PlayerPrefs.GetInt("lastMusicLevel", 0));
			           	MusicSelectorController.Instance.SetMusicID(model.MusicId);
		            	MusicSelectorController.Instance.CurrentMusicModel = model;
		            	// Any mismatch sends the player to the download scene. The song, level and
		            	// model are set in the same way in both branches, so the next scene can
		            	// read them.
		            	mSceneManager.LoadScreen(SceneName.SceneNameWithType(SceneType.SceneType_DownLoadScene));
					}
	            
	            }
	            else
	            {
		            // The stored keys are named with the lastMusic id, for example easyconfig7 for
		            // song 7. A lastMusicLevel that matches none of the four cases sets nothing
		            // and loads no scene.
		            switch(PlayerPrefs.GetInt("lastMusicLevel", 0))
		            {
		            	// The lowest level compares the short easy audio path and the easy chart
		            	// path.
		            	case (int)MusicLevel.Normal_level:
		            		//easy
							if(PlayerPrefs.GetString("easymusic"+PlayerPrefs.GetInt("lastMusic")) == model.MusicEasyPath && PlayerPrefs.GetString("easyconfig"+PlayerPrefs.GetInt("lastMusic")) == model.ConfigUrlEasy)
							{
								MusicSelectorController.Instance.SetLevel(PlayerPrefs.GetInt("lastMusicLevel", 0));
					           	MusicSelectorController.Instance.SetMusicID(model.MusicId);
				            	MusicSelectorController.Instance.CurrentMusicModel = model;
				            	mSceneManager.LoadScreen(SceneName.SceneNameWithType(SceneType.SceneType_Play));
							}
							else
							{
								MusicSelectorController.Instance.SetLevel(PlayerPrefs.GetInt("lastMusicLevel", 0));
					           	MusicSelectorController.Instance.SetMusicID(model.MusicId);
				            	MusicSelectorController.Instance.CurrentMusicModel = model;
				            	mSceneManager.LoadScreen(SceneName.SceneNameWithType(SceneType.SceneType_DownLoadScene));
							}
		            		break;
		            	// The second level compares the same easy audio path, but against the
		            	// normal chart.
		            	case (int)MusicLevel.Middle_level:
		            		//normal
							if(PlayerPrefs.GetString("easymusic"+PlayerPrefs.GetInt("lastMusic")) == model.MusicEasyPath && PlayerPrefs.GetString("normalconfig"+PlayerPrefs.GetInt("lastMusic")) == model.ConfigUrlNormal)
							{
								MusicSelectorController.Instance.SetLevel(PlayerPrefs.GetInt("lastMusicLevel", 0));
					           	MusicSelectorController.Instance.SetMusicID(model.MusicId);
				            	MusicSelectorController.Instance.CurrentMusicModel = model;
				            	mSceneManager.LoadScreen(SceneName.SceneNameWithType(SceneType.SceneType_Play));
							}
							else
							{
								MusicSelectorController.Instance.SetLevel(PlayerPrefs.GetInt("lastMusicLevel", 0));
					           	MusicSelectorController.Instance.SetMusicID(model.MusicId);
				            	MusicSelectorController.Instance.CurrentMusicModel = model;
				            	mSceneManager.LoadScreen(SceneName.SceneNameWithType(SceneType.SceneType_DownLoadScene));
							}
		            		break;
		            	// The third level compares the full-length audio path, under the "full"
		            	// key, and the hard chart.
		            	case (int)MusicLevel.Upper_level:
		            		//hard
							if(PlayerPrefs.GetString("full"+PlayerPrefs.GetInt("lastMusic")) == model.MusicPath && PlayerPrefs.GetString("hardconfig"+PlayerPrefs.GetInt("lastMusic")) == model.ConfigUrlHard)
							{
								MusicSelectorController.Instance.SetLevel(PlayerPrefs.GetInt("lastMusicLevel", 0));
					           	MusicSelectorController.Instance.SetMusicID(model.MusicId);
				            	MusicSelectorController.Instance.CurrentMusicModel = model;
				            	mSceneManager.LoadScreen(SceneName.SceneNameWithType(SceneType.SceneType_Play));
							}
							else
							{
								MusicSelectorController.Instance.SetLevel(PlayerPrefs.GetInt("lastMusicLevel", 0));
					           	MusicSelectorController.Instance.SetMusicID(model.MusicId);
				            	MusicSelectorController.Instance.CurrentMusicModel = model;
				            	mSceneManager.LoadScreen(SceneName.SceneNameWithType(SceneType.SceneType_DownLoadScene));
							}
		            		break;
		            	// The fourth level compares the full-length audio path and the special
		            	// chart.
		            	case (int)MusicLevel.Super_level:
		            		//special
							if(PlayerPrefs.GetString("full"+PlayerPrefs.GetInt("lastMusic")) == model.MusicPath && PlayerPrefs.GetString("specialconfig"+PlayerPrefs.GetInt("lastMusic")) == model.ConfigUrlSpecial)
							{
								MusicSelectorController.Instance.SetLevel(PlayerPrefs.GetInt("lastMusicLevel", 0));
					           	MusicSelectorController.Instance.SetMusicID(model.MusicId);
				            	MusicSelectorController.Instance.CurrentMusicModel = model;
				            	mSceneManager.LoadScreen(SceneName.SceneNameWithType(SceneType.SceneType_Play));
							}
							else
							{
								MusicSelectorController.Instance.SetLevel(PlayerPrefs.GetInt("lastMusicLevel", 0));
					           	MusicSelectorController.Instance.SetMusicID(model.MusicId);
				            	MusicSelectorController.Instance.CurrentMusicModel = model;
				            	mSceneManager.LoadScreen(SceneName.SceneNameWithType(SceneType.SceneType_DownLoadScene));
							}
		            		break;
		            }
	            }
			}
			else
			{
				popupController.SetErrorStatus(response["data"]["msg"].ToString());
				popupController.retry += RetryLoadDefault;
			}
		}
		else
		{
			popupController.SetErrorStatus(mContent);
			popupController.retry += RetryLoadDefault;
		}
	}

	/// <summary>
	/// Resends the music request using dict, which LoadDefaultMusic filled with musicId and
	/// memberId.
	/// </summary>
	void RetryLoadDefault(object sender, System.EventArgs e)
	{
		popupController.retry -= RetryLoadDefault;
		hp.HTTPPost(hp.GetMusicInfo(), dict, LoadedDefault);
		popupController.SetLoadingStatus();
	}

	/// <summary>
	/// Resends the owned-character request with _dict, because dict may already have been replaced
	/// by the music request.
	/// </summary>
	void httpRetry(object sender, System.EventArgs e)
	{
		popupController.retry -= httpRetry;
		hp.HTTPPost(hp.GetMemberCharacter(), _dict, LoadData);
		popupController.SetLoadingStatus();
	}

}
