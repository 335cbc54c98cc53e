/*
 * Tracks per-character item counts gained during play and talks to the server to report them, load
 * the owned item list, and use or sell items. Game play calls AddItem into a 6×5 tally, which
 * UpdateItemHttp flattens into one string and posts. GetItemList fills itemModel and raises
 * requestFinished. UseItem and SellItem post a request and keep the character, type and count, so
 * their response handlers can update the player and subtract from itemModel. Every request stores
 * its payload in dic and a tag in lastRequest, and a failed response hooks ItemRetry onto the
 * popup's retry event so the same payload can be resent.
 */
using UnityEngine;
using LitJson;
using System.Collections.Generic;
using System;

public class ItemController : MonoBehaviour {
	public HttpHandle hp;
	public PopUpController popUpController;
	public ItemSceneController itemSceneController;
	public GameYuChengPanel yuchengPanel;
	public GameChooseModelController chooseModelPanel;
	public SceneType sceneType;
	public UpdateLevelBar updateLevelBar;
	public GameObject levelUpLayer;
	/// <summary>
	/// Raised by ItemLoaded after itemModel is rebuilt; ItemSceneController subscribes to it to
	/// draw its cards.
	/// </summary>
	public event EventHandler requestFinished;
	/// <summary>
	/// Payload of the most recent request. ItemRetry resends this same dictionary, so it holds
	/// whatever the last request method built.
	/// </summary>
	Dictionary<string,string> dic;
	public ItemModel[] itemModel;
	/// <summary>
	/// Set to "Get", "Use", "Sell" or "Update" by the request methods; ItemRetry picks the endpoint
	/// and callback from it, and any other value resends nothing.
	/// </summary>
	string lastRequest;
	/// <summary>
	/// Rows are characters in the order AddItem maps them; columns are item type indexes 0 to 4.
	/// </summary>
	int[,] ItemsArray = new int[6,5];
	string _itemString;
	/// <summary>
	/// _type, _count and _id remember the last use or sell request, because the response callbacks
	/// receive only the raw text and need them to know which local counter to reduce.
	/// </summary>
	ItemType _type;
	int _count;
	CharacterType _id;

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Sets all 30 cells to zero. AddItem only accumulates, so tallies from earlier play stay in
	/// the array until this runs.
	/// </summary>
	public void InitItemsArray(){
		ItemsArray[0,0]=0;
		ItemsArray[0,1]=0;
		ItemsArray[0,2]=0;
		ItemsArray[0,3]=0;
		ItemsArray[0,4]=0;
		ItemsArray[1,0]=0;
		ItemsArray[1,1]=0;
		ItemsArray[1,2]=0;
		ItemsArray[1,3]=0;
		ItemsArray[1,4]=0;
		ItemsArray[2,0]=0;
		ItemsArray[2,1]=0;
		ItemsArray[2,2]=0;
		ItemsArray[2,3]=0;
		ItemsArray[2,4]=0;
		ItemsArray[3,0]=0;
		ItemsArray[3,1]=0;
		ItemsArray[3,2]=0;
		ItemsArray[3,3]=0;
		ItemsArray[3,4]=0;
		ItemsArray[4,0]=0;
		ItemsArray[4,1]=0;
		ItemsArray[4,2]=0;
		ItemsArray[4,3]=0;
		ItemsArray[4,4]=0;
		ItemsArray[5,0]=0;
		ItemsArray[5,1]=0;
		ItemsArray[5,2]=0;
		ItemsArray[5,3]=0;
		ItemsArray[5,4]=0;
	}

	//為了遞交到伺服器計算 
	public void AddItem(CharacterType name,int type,int number){

		// Each listed character maps to a fixed row, and any other CharacterType value adds
		// nothing. The type argument is used directly as the column, so it must be 0 to 4 or the
		// array access throws.
		switch(name){

		case CharacterType.Chara_deng:

			ItemsArray[0,type]=ItemsArray[0,type]+number;
			break;

		case CharacterType.Chara_zun:
			ItemsArray[1,type]=ItemsArray[1,type]+number;
			break;

		case CharacterType.Chara_hairen:
			ItemsArray[2,type]=ItemsArray[2,type]+number;
			break;

		case CharacterType.Chara_yunyin:
			ItemsArray[3,type]=ItemsArray[3,type]+number;

			break;

		case CharacterType.Chara_guanggui:
			ItemsArray[4,type]=ItemsArray[4,type]+number;
			break;

		case CharacterType.Chara_baosheng:
			ItemsArray[5,type]=ItemsArray[5,type]+number;
			break;
		}

		Debug.Log(name+"   "+type+"    "+number);


	}



	//遞交字符串
	public void UpdateItemHttp(){

		// Rows are labelled 1 to 6 and separated by "|", with columns separated by ",". For
		// example, if only row 0 column 1 holds 2, the string starts "1:0,2,0,0,0|2:0,0,0,0,0|"
		// and continues with zeros. The array is not cleared here.
		_itemString="1:"+ItemsArray[0,0]+","+ItemsArray[0,1]+","+ItemsArray[0,2]+","+ItemsArray[0,3]+","+ItemsArray[0,4]+
			"|2:"+ItemsArray[1,0]+","+ItemsArray[1,1]+","+ItemsArray[1,2]+","+ItemsArray[1,3]+","+ItemsArray[1,4]+
			"|3:"+ItemsArray[2,0]+","+ItemsArray[2,1]+","+ItemsArray[2,2]+","+ItemsArray[2,3]+","+ItemsArray[2,4]+
			"|4:"+ItemsArray[3,0]+","+ItemsArray[3,1]+","+ItemsArray[3,2]+","+ItemsArray[3,3]+","+ItemsArray[3,4]+
			"|5:"+ItemsArray[4,0]+","+ItemsArray[4,1]+","+ItemsArray[4,2]+","+ItemsArray[4,3]+","+ItemsArray[4,4]+
			"|6:"+ItemsArray[5,0]+","+ItemsArray[5,1]+","+ItemsArray[5,2]+","+ItemsArray[5,3]+","+ItemsArray[5,4];
				
		Debug.Log(_itemString);
		UpdateItem(_itemString);
	}

	/// <summary>
	/// Returns the live array, not a copy, so a caller's writes change the tally.
	/// </summary>
	public int[,] getItems(){
		return ItemsArray;
	}

	public void UpdateItem(string addCount) {
		
		dic = new Dictionary<string, string>();
		dic.Add("memberId",PlayerController.Instance.getPlayer().MemberId.ToString());
		dic.Add("characterItem",addCount);
		hp.HTTPPost(hp.ItemUpdate(),dic,ItemUpdate);

		
		lastRequest = "Update";
	}
	
	//出售道具
	public void SellItem(CharacterType characterType ,ItemType itemType, int count) {
		
		dic = new Dictionary<string, string>();
		_count = count;
		_type = itemType;
		_id = characterType;
		
		// Both enum values are shifted up by one; the first character and first item type are sent
		// as characterId 1 and itemType 1.
		int type = (int)itemType+1;
		int id = (int)characterType+1;
		dic.Add("memberId",PlayerController.Instance.getPlayer().MemberId.ToString());
		dic.Add("characterId",id.ToString());
		dic.Add("itemType",type.ToString());
		dic.Add("itemCount",count.ToString());
		
		// The CSV lookup shifts the ids once more, so character 0 with type 0 reads
		// GetDataByRowAndCol(26, 2, 2). The cell must parse as an integer, or int.Parse throws
		// before anything is posted.
		string cpPerItem = CSVController.Instance.GetDataByRowAndCol(26, id+1 , type+1);
		// The total is the per-item value times count, so "30" per item with count 4 gives "120".
		// This is the same figure checkGainCP returns.
		string cp = (int.Parse(cpPerItem)*count).ToString();

		
		dic.Add("cp",cp);
		
		hp.HTTPPost(hp.SellItem(),dic,ItemSold);

		popUpController.SetLoadingStatus();
		
		lastRequest = "Sell";
	}
	
	//使用道具
	public void UseItem(CharacterType characterType,ItemType itemType, int count) {
		
		dic = new Dictionary<string, string>();
		_type = itemType;
		_count = count;
		_id = characterType;
		// csv表里面默认成员 道具ID从1开始 成员id从0开始 所以要加1
		int type = (int)itemType+1;
		
		dic.Add("memberId",PlayerController.Instance.getPlayer().MemberId.ToString());
		dic.Add("characterId",((int)characterType+1).ToString());
		dic.Add("itemType",type.ToString());
		dic.Add("itemCount",count.ToString());
		
		// The per-item value depends only on the item type, read from column 2, and is multiplied
		// by count exactly as checkGainExp does.
		string expPerItem = CSVController.Instance.GetDataByRowAndCol(25, type+1 , 2);
		string exp = (int.Parse(expPerItem)*count).ToString();

		
		dic.Add("exp",exp);

		//获取经验值

		hp.HTTPPost(hp.UseItem(),dic,ItemUsed);
		lastRequest = "Use";
		popUpController.SetLoadingStatus();
	}


	/// <summary>
	/// Repeats UseItem's exp calculation without sending anything, so a preview matches what
	/// UseItem posts.
	/// </summary>
	public int checkGainExp(ItemType itemType,int count){
		// csv表里面默认成员 道具ID从1开始 成员id从0开始 所以要加1
		int type = (int)itemType+1;
		
		string expPerItem = CSVController.Instance.GetDataByRowAndCol(25, type+1 , 2);
		int exp = (int.Parse(expPerItem)*count);


		return exp;
	}

	//出售道具以后获取 cp
	public int checkGainCP(CharacterType characterType,ItemType itemType, int count) {
		
		// Repeats SellItem's cp calculation without posting, so the preview equals the cp field
		// sent.
		int type = (int)itemType+1;
		int id = (int)characterType+1;
	
		string cpPerItem = CSVController.Instance.GetDataByRowAndCol(26, id+1 , type+1);
		int cp = (int.Parse(cpPerItem)*count);
		
		
	
		return cp;
	}


	//使用道具成功HTTP响应
	void ItemUsed(string mContent){
		// Any response text lacking "status" is treated as a transport error, shown raw, and given
		// a retry.
		if (mContent.Contains ("status")) {
				
			Debug.Log (mContent);
				
			JsonData js = JsonMapper.ToObject (mContent);
				
			// LitJson prints a JSON boolean true as "True", which is what this compares against.
			if (js ["status"].ToString ().Equals ("True")) {
				popUpController.retry -= ItemRetry;

					
				Player player = PlayerController.Instance.getPlayer ();
				
				// The old cp and points are read before the server values overwrite them, so the
				// level-up bonus is the difference. For example, cp 100 before and 150 after gives
				// a bonus of 50.
				int cp = player.getCp();
				int bao = player.getBaoshi();
				player.setLevel (int.Parse (js ["data"] ["memberData"] ["level"].ToString ()));	
				player.Exp =int.Parse (js ["data"] ["memberData"] ["exp"].ToString ());	
				player.setCp (int.Parse (js ["data"] ["memberData"] ["cp"].ToString ()));	
				player.setBaoshi (int.Parse (js ["data"] ["memberData"] ["points"].ToString ()));	
				updateLevelBar.UpdateBar();
				if (int.Parse (js ["data"] ["isMemberLevelUp"].ToString ()).Equals (1)) {
					levelUpLayer.SetActive(true);
					cp = player.getCp()-cp;
					bao = player.getBaoshi()-bao;
					levelUpLayer.GetComponent<GameLevelUpLayer>().SetBonus(player.getLevel(),cp,bao);
				}
				
				if (sceneType == SceneType.SceneType_ItemScene) {
					
					// Only the first model whose character matches is reduced. ItemType.Z and any
					// unlisted type fall to ZCount.
					for (int i = 0; i<itemModel.Length; i++) {
						
						if (itemModel[i].ModelType == _id) {
							
							switch (_type) {
							case ItemType.S:
								itemModel[i].SCount -= _count;
								break;
							case ItemType.M:
								itemModel[i].MCount -= _count;
								break;
							case ItemType.L:
								itemModel[i].LCount -= _count;
								break;
							case ItemType.LL:
								itemModel[i].LlCount -= _count;
								break;
							default:
								itemModel[i].ZCount -= _count;
								break;
							}
							break;
						}
					}
					
					itemSceneController.Reload ();
				}
				
				switch (this.sceneType) {
					case SceneType.SceneType_Home:
						// The panel takes the one-based character id.
						yuchengPanel.loadYucheng ((int)_id+1);
						break;
					case SceneType.SceneType_ChoosePlayer:
						chooseModelPanel.LoadMemberData (true);
						break;
					default:
						break;
				}
				
				popUpController.CloseStatus ();
			}else if(js ["data"]["code"].ToString ().Equals ("20102")){

				//更新UI没所有道具则出现提示
				if(sceneType == SceneType.SceneType_ItemScene){
					// For this one error code no retry is hooked. The server message is shown only
					// in the item scene, and the status popup is closed in every scene.
					itemSceneController.CharacterNotHaveWarn(_id,js["data"]["msg"].ToString());

				}

				popUpController.CloseStatus();

			}else {
				popUpController.SetErrorStatus(js ["data"] ["msg"].ToString ());
				popUpController.retry += ItemRetry;
			}
		} else {
			
			popUpController.SetErrorStatus (mContent);
			popUpController.retry += ItemRetry;
		}

	}

	//出售道具成功后HTTP响应
	void ItemSold(string mContent){
		Debug.Log (mContent);
		if( mContent.Contains ("status")){
			JsonData js = JsonMapper.ToObject (mContent);
			if(js["status"].ToString().Equals ("True")){	
				
				popUpController.retry -= ItemRetry;
				
				Player player = PlayerController.Instance.getPlayer ();
				
				// Here the new cp is read directly under data, not under memberData as in
				// ItemUsed.
				player.setCp( int.Parse(js["data"]["cp"].ToString ())) ;
				updateLevelBar.UpdateBar();
				if (sceneType == SceneType.SceneType_ItemScene) {
					
					for (int i = 0; i<itemModel.Length; i++) {
						
						if (itemModel[i].ModelType == _id) {
							
							switch (_type) {
							case ItemType.S:
								itemModel[i].SCount -= _count;
								break;
							case ItemType.M:
								itemModel[i].MCount -= _count;
								break;
							case ItemType.L:
								itemModel[i].LCount -= _count;
								break;
							case ItemType.LL:
								itemModel[i].LlCount -= _count;
								break;
							default:
								itemModel[i].ZCount -= _count;
								break;
							}
							break;
						}
					}
					
					itemSceneController.Reload ();
				}
				
				switch (this.sceneType) {
					case SceneType.SceneType_Home:
							yuchengPanel.loadYucheng ((int)_id+1);
							break;
					case SceneType.SceneType_ChoosePlayer:
							chooseModelPanel.LoadMemberData (true);
							break;
					default:
							break;
				}
				
				popUpController.CloseStatus ();
			} else {
				
				popUpController.SetErrorStatus(js["data"]["msg"].ToString ()) ;
				popUpController.retry += ItemRetry;
			}
		}else {
			
			popUpController.SetErrorStatus( mContent ) ;
			popUpController.retry += ItemRetry;
		}
	}


	//这个是玩游戏时道具变化 计算结束后返回的
	void ItemUpdate(string mContent){
		Debug.Log (mContent);
		if( mContent.Contains ("status")){
			JsonData js = JsonMapper.ToObject (mContent);
			// On success the status popup is only closed; ItemsArray keeps its counts.
			if(js["status"].ToString().Equals ("True")){	
				
				popUpController.retry -= ItemRetry;
				popUpController.CloseStatus ();
			} else {
				
				popUpController.SetErrorStatus(js["data"]["msg"].ToString()) ;
				popUpController.retry += ItemRetry;
			}
		}else {
			
			popUpController.SetErrorStatus( mContent ) ;
			popUpController.retry += ItemRetry;
		}

	}

	public void GetItemList() {
		
		dic = new Dictionary<string, string>();
		dic.Add("memberId",PlayerController.Instance.getPlayer().MemberId.ToString());
		hp.HTTPPost(hp.GetItemList(),dic,ItemLoaded);

		
		lastRequest = "Get";
		popUpController.SetLoadingStatus();
	}
	
	//进入道具界面时select出来道具列表
	void ItemLoaded(string mContent) {
		

		if (mContent.Contains ("status")) {
			
			JsonData js = JsonMapper.ToObject (mContent);
			
			if (js ["status"].ToString ().Equals ("True")) {
				
				popUpController.retry -= ItemRetry;
				// This is a substring test on the raw text. When "data" does not appear, the popup
				// closes without rebuilding itemModel or raising requestFinished.
				if (mContent.Contains ("data")) {
					// Replaces itemModel with a new array sized from the data list, shifting each
					// server characterId back down to the zero-based CharacterType.
					itemModel = new ItemModel[js["data"].Count];
					JsonData data = js ["data"];
					for (int i = 0; i<itemModel.Length; i++) {
						itemModel [i] = new ItemModel (

							(CharacterType)(int.Parse(data [i] ["characterData"] ["characterId"].ToString ())-1),
							int.Parse (data [i] ["sCount"].ToString ()),
							int.Parse (data [i] ["mCount"].ToString ()),
							int.Parse (data [i] ["lCount"].ToString ()),
							int.Parse (data [i] ["llCount"].ToString ()),
							int.Parse (data [i] ["zCount"].ToString ())
						);
					}

					// Subscribers read itemModel during this call, so the array must be fully
					// built first.
					requestFinished (this,null);
					popUpController.CloseStatus();
				}else{
					popUpController.CloseStatus();
				}
			} else {
				
				popUpController.SetErrorStatus (js ["data"] ["msg"].ToString ());
				popUpController.retry += ItemRetry;
			}
		} else {
			
			popUpController.SetErrorStatus (mContent);
			popUpController.retry += ItemRetry;
		}
		
	}
	
	void ItemRetry (object sender, EventArgs e){
		// Unhooks itself first so one retry tap resends once; a further failure hooks it again.
		popUpController.retry -= ItemRetry;
		
		if (lastRequest.Equals ("Get")){
			hp.HTTPPost (hp.GetItemList (), dic, ItemLoaded);
			
		}else if (lastRequest.Equals ("Use")){
			hp.HTTPPost (hp.UseItem (), dic, ItemUsed);
			
		}else if (lastRequest.Equals ("Sell")){
			hp.HTTPPost(hp.SellItem(),dic,ItemSold);

		}else if (lastRequest.Equals("Update")){
			hp.HTTPPost(hp.ItemUpdate(),dic,ItemUpdate);
		}

		popUpController.SetLoadingStatus ();
	}
	
}
