/*
 * Loads the player's message list from the server, shows one row per message, and drives the
 * detail panel and the read, receive and delete requests. Each request uses the same steps. It
 * builds the shared dic with memberId and messageId, the messageId coming from clickedInfoModel,
 * and posts through HttpHandle with a callback. It then shows a loading popup. On a "True" status
 * the callback closes the popup and unsubscribes its retry handler. On any other answer it shows
 * the error and subscribes a retry handler, which unsubscribes itself and sends again. A
 * successful read or delete reloads the list. A successful receive also marks the message read and
 * credits its cp and points to the player.
 */
using UnityEngine;
using System.Collections;
using LitJson;
using System.Collections.Generic;
using System;
using UnityEngine.UI;

public class GameInfoController : MonoBehaviour {
	public GameObject InfoItem;
	public GameObject InfoFullItem;
	public HttpHandle hp;
	public PopUpController popController;
	public LoadGiftInfo loadGiftInfo;
	public UpdateLevelBar updateLevelBar;

	/// <summary>
	/// Holds the row GameObjects created by the last load so the next load can destroy them before
	/// building new ones.
	/// </summary>
	private ArrayList Infos;
	private GiftInfoModel[] giftInfoModels;
	private GiftInfoModel clickedInfoModel;

	private string buttonStr=string.Empty;
	public Animator _anim;
	/// <summary>
	/// This dictionary is shared by every request and replaced each time one is built, so whichever
	/// request ran last owns its contents.
	/// </summary>
	private Dictionary<string,string> dic;
	private string selectId;
	private GameObject newItem;
	public RectTransform scrollContent;
	public Image giftInfoDesImage;
	public Image noMessageImage;
	private AudioSource audioSource;

	/// <summary>
	/// Setting this opens the detail panel: it plays a sound, shows the backdrop, fires the "open"
	/// trigger and hands clickedInfoModel to LoadGiftInfo, which lays the panel out.
	/// ClickedInfoModel must therefore be set before this.
	/// </summary>
	public string SelectId {
		get {
			return selectId;
		}
		set {
			audioSource.PlayOneShot(BgmController.Instance.GetDefaultBgmByName("se22_Pop-up"));
			giftInfoDesImage.enabled=true;
			selectId = value;
			_anim.SetTrigger("open");
			loadGiftInfo.GiftInfoModel=clickedInfoModel;
			// Resets the detail scroll content to the top and to zero horizontal offsets, so each
			// opened message starts unscrolled.
			scrollContent.localPosition=new Vector3(scrollContent.localPosition.x,0,0);
			scrollContent.offsetMax=new Vector2(0,scrollContent.offsetMax.y);
			scrollContent.offsetMin=new Vector2(0,scrollContent.offsetMin.y);
		}
	}

	public GiftInfoModel ClickedInfoModel {
		get {
			return clickedInfoModel;
		}
		set {
			clickedInfoModel = value;
		}
	}
	/// <summary>
	/// Closing the panel always sends a read request, even for a message already read, and its
	/// success reloads the list.
	/// </summary>
	public void CloseInfo(){
		audioSource.PlayOneShot(BgmController.Instance.GetDefaultBgmByName("se21_Cancel"));
		_anim.SetTrigger("close");

		readMessage();
		giftInfoDesImage.enabled=false;
	}

	private void receiveMessage(){
		dic=new Dictionary<string, string>();
		dic.Add("memberId",PlayerController.Instance.getPlayer().MemberId.ToString());
		dic.Add("messageId",clickedInfoModel.MessageId.ToString());
		hp.HTTPPost(hp.ReceiveMessage(),dic,MessageReceive);
		popController.SetLoadingStatus();
	}

	/// <summary>
	/// The handler unsubscribes itself before sending again; removing a new delegate works because
	/// delegates compare equal by target and method.
	/// </summary>
	private void RetryReceiveMessage(System.Object sender,System.EventArgs e){
		popController.retry-=new EventHandler(RetryReceiveMessage);
		receiveMessage();
	}

	private void MessageReceive(string mContent){
		Debug.Log(mContent);
		// A reply with no "status" text is treated as a failed call, and the raw reply is shown as
		// the error.
		if (mContent.Contains("status")) {
			JsonData jd = JsonMapper.ToObject (mContent);

			if (jd ["status"].ToString()=="True") {
				// Removes any retry handler left subscribed by an earlier failed attempt before
				// the success is handled.
				popController.retry-=new EventHandler(RetryReceiveMessage);
				popController.CloseStatus ();
				// A claimed gift is also marked read, and that request's success reloads the list.
				readMessage();

				Player player=PlayerController.Instance.getPlayer();
				// The reward is added on the client from the clicked model's Cp and Points; a
				// message with 0 for both adds nothing before the level bar refreshes.
				player.setCp(player.getCp()+clickedInfoModel.Cp);
				player.setBaoshi(player.getBaoshi()+clickedInfoModel.Points);
				updateLevelBar.UpdateBar();

			}else{
				
				popController.SetErrorStatus(jd ["data"] ["msg"].ToString());
				popController.retry+=new EventHandler(RetryReceiveMessage);
			}
		} else {
			popController.SetErrorStatus(mContent);
			popController.retry+=new EventHandler(RetryReceiveMessage);
		}
	}

	/// <summary>
	/// Closes the panel and claims the open message's gift.
	/// </summary>
	public void ReveiveMes(){
		audioSource.PlayOneShot(BgmController.Instance.GetDefaultBgmByName("se20_Button Tap"));
		_anim.SetTrigger("close");
		receiveMessage();
		giftInfoDesImage.enabled=false;
	}

	public void RemoveMes(){
		audioSource.PlayOneShot(BgmController.Instance.GetDefaultBgmByName("se20_Button Tap"));
		_anim.SetTrigger("close");
		removeMessage();
		giftInfoDesImage.enabled=false;
	}

	/// <summary>
	/// Dispatches on buttonStr; any value other than "read" or "remove", including the empty start
	/// value, does nothing.
	/// </summary>
	public void clickBtn(){
		switch(buttonStr){
		case "read":
			readMessage();
			break;
		case "remove":
			removeMessage();
			break;
		}
	}

	private void removeMessage(){
		dic=new Dictionary<string, string>();
		dic.Add("memberId",PlayerController.Instance.getPlayer().MemberId.ToString());
		dic.Add("messageId",clickedInfoModel.MessageId.ToString());
		hp.HTTPPost(hp.DeleteMessage(),dic,MessageRemove);
		popController.SetLoadingStatus();
	}

	private void RetryRemoveMessage(System.Object sender,System.EventArgs e){
		popController.retry-=new EventHandler(RetryRemoveMessage);
		removeMessage();
	}

	private void MessageRemove(string mContent){
		Debug.Log(mContent);
		if (mContent.Contains("status")) {
			JsonData jd = JsonMapper.ToObject (mContent);
			if (jd ["status"].ToString()=="True") {
				popController.retry-=new EventHandler(RetryRemoveMessage);
				popController.CloseStatus ();

				// After a delete the whole list is fetched again, so the removed row disappears.
				RequestInfo();

			}else{
				popController.SetErrorStatus(jd ["data"] ["msg"].ToString());
				popController.retry+=new EventHandler(RetryRemoveMessage);
			}
		} else {
			popController.SetErrorStatus(mContent);
			popController.retry+=new EventHandler(RetryRemoveMessage);
		}
	}

	private void readMessage(){
		dic=new Dictionary<string, string>();
		dic.Add("memberId",PlayerController.Instance.getPlayer().MemberId.ToString());
		dic.Add("messageId",clickedInfoModel.MessageId.ToString());
		hp.HTTPPost(hp.ReadMessage(),dic,MessageRead);
		popController.SetLoadingStatus();
	}

	private void RetryReadMessage(System.Object sender,System.EventArgs e){
		popController.retry-=new EventHandler(RetryReadMessage);
		readMessage();
	}

	private void MessageRead(string mContent){
		if (mContent.Contains("status")) {
			JsonData jd = JsonMapper.ToObject (mContent);
			if (jd ["status"].ToString()=="True") {
				popController.retry-=new EventHandler(RetryReadMessage);
				popController.CloseStatus ();

				RequestInfo();
			}else{
				popController.SetErrorStatus(jd ["data"] ["msg"].ToString());
				popController.retry+=new EventHandler(RetryReadMessage);
			}
		} else {
			popController.SetErrorStatus(mContent);
			popController.retry+=new EventHandler(RetryReadMessage);
		}
	}

	/// <summary>
	/// The list Infos must exist before RequestInfo, because MessageLoaded reads Infos.Count.
	/// </summary>
	void Start () {
		audioSource=GameObject.FindGameObjectWithTag("GlobalBtnAudio").GetComponent<AudioSource>();
		audioSource.volume=AudioSourceController.Instance.totalVolume;
		Infos=new ArrayList();
		RequestInfo();

	}

	/// <summary>
	/// The list is fetched again each time the application regains focus.
	/// </summary>
	void OnApplicationFocus (bool focus) {
		if (focus) {
			RequestInfo();
		}
	}

	private void RequestInfo(){
		// Drops a list retry still pending from an earlier failure, so one retry click cannot
		// resend twice.
		popController.retry-=new EventHandler(RetryMessage);
		dic=new Dictionary<string, string>();
		dic.Add("memberId",PlayerController.Instance.getPlayer().MemberId.ToString());
		hp.HTTPPost(hp.GetMessageList(),dic,MessageLoaded);
		popController.SetLoadingStatus();
	}

	private void MessageLoaded(string mContent){
		if (mContent.Contains("status")) {
			Debug.Log(mContent);
			JsonData jd = JsonMapper.ToObject (mContent);
			if (jd ["status"].ToString()=="True") {
				popController.retry-=new EventHandler(RetryMessage);
				// This is a substring test on the raw reply, not a key lookup on the parsed JSON.
				if(mContent.Contains("data")){
					JsonData msgDatas=jd["data"];
					int length=msgDatas.Count;
					if(length==0){
						noMessageImage.enabled=true;
					}else{
						noMessageImage.enabled=false;
					}
					Debug.Log(length);
					// Rows from the previous load are destroyed before the new ones are built.
					if(Infos.Count!=0){
						for(int i=0;i<Infos.Count;i++){
							Destroy(Infos[i]as GameObject);
						}
						Infos.Clear();
					}
					// The list container's height grows by 176.5 per message, so 4 messages give a
					// height of 706.
					gameObject.GetComponent<RectTransform>().sizeDelta=new Vector2(gameObject.GetComponent<RectTransform>().sizeDelta.x,176.5f*length);
					giftInfoModels=new GiftInfoModel[length];
					for(int i=0;i<length;i++){
						// There are three cases. Genre "1" builds a model with no item, cp or
						// points. Messages whose messageData has an "item" key get item, cp and
						// points. All others get an empty item but still read cp and points. In
						// each case a missing pictureUrl becomes an empty string.
						if(msgDatas[i]["messageData"]["genre"].ToString()=="1"){
							Debug.Log (i);
							// The pictureUrl test searches the whole entry's JSON text, so the
							// word appearing anywhere in that entry counts as present.
							if(msgDatas[i].ToJson().Contains("pictureUrl")){
								giftInfoModels[i]=new GiftInfoModel (
									int.Parse(msgDatas[i]["messageData"]["messageId"].ToString()),
									int.Parse(msgDatas[i]["memberData"]["memberId"].ToString()),
									msgDatas[i]["messageData"]["title"].ToString(),
									msgDatas[i]["messageData"]["content"].ToString(),
									msgDatas[i]["messageData"]["pictureUrl"].ToString(),
									msgDatas[i]["messageData"]["type"].ToString(),
									int.Parse(msgDatas[i]["messageData"]["genre"].ToString()),
									msgDatas[i]["messageData"]["createDt"].ToString(),
									int.Parse(msgDatas[i]["isRead"].ToString()),
									int.Parse(msgDatas[i]["isReceived"].ToString())
									);	
							}else{
								giftInfoModels[i]=new GiftInfoModel (
									int.Parse(msgDatas[i]["messageData"]["messageId"].ToString()),
									int.Parse(msgDatas[i]["memberData"]["memberId"].ToString()),
									msgDatas[i]["messageData"]["title"].ToString(),
									msgDatas[i]["messageData"]["content"].ToString(),
									String.Empty,
									msgDatas[i]["messageData"]["type"].ToString(),
									int.Parse(msgDatas[i]["messageData"]["genre"].ToString()),
									msgDatas[i]["messageData"]["createDt"].ToString(),
									int.Parse(msgDatas[i]["isRead"].ToString()),
									int.Parse(msgDatas[i]["isReceived"].ToString())
									);

							}
						}else if(msgDatas[i]["messageData"].ContainsKey("item")){
							Debug.Log(msgDatas[i].ToJson());
							if(msgDatas[i].ToJson().Contains("pictureUrl")){
								giftInfoModels[i]=new GiftInfoModel(
									int.Parse(msgDatas[i]["messageData"]["messageId"].ToString()),
									int.Parse(msgDatas[i]["memberData"]["memberId"].ToString()),
									msgDatas[i]["messageData"]["title"].ToString(),
									msgDatas[i]["messageData"]["content"].ToString(),
									msgDatas[i]["messageData"]["pictureUrl"].ToString(),
									msgDatas[i]["messageData"]["type"].ToString(),
									int.Parse(msgDatas[i]["messageData"]["genre"].ToString()),
									msgDatas[i]["messageData"]["createDt"].ToString(),
									int.Parse(msgDatas[i]["isRead"].ToString()),
									int.Parse(msgDatas[i]["isReceived"].ToString()),
									msgDatas[i]["messageData"]["item"].ToString(),
									int.Parse(msgDatas[i]["messageData"]["cp"].ToString()),
									int.Parse(msgDatas[i]["messageData"]["points"].ToString())
									);

							}else{
								giftInfoModels[i]=new GiftInfoModel(
									int.Parse(msgDatas[i]["messageData"]["messageId"].ToString()),
									int.Parse(msgDatas[i]["memberData"]["memberId"].ToString()),
									msgDatas[i]["messageData"]["title"].ToString(),
									msgDatas[i]["messageData"]["content"].ToString(),
									String.Empty,
									msgDatas[i]["messageData"]["type"].ToString(),
									int.Parse(msgDatas[i]["messageData"]["genre"].ToString()),
									msgDatas[i]["messageData"]["createDt"].ToString(),
									int.Parse(msgDatas[i]["isRead"].ToString()),
									int.Parse(msgDatas[i]["isReceived"].ToString()),
									msgDatas[i]["messageData"]["item"].ToString(),
									int.Parse(msgDatas[i]["messageData"]["cp"].ToString()),
									int.Parse(msgDatas[i]["messageData"]["points"].ToString())
									);
							}
						}else{//message without item
							// These entries have no item, yet int.Parse still needs cp and points
							// in messageData.
							if(msgDatas[i].ToJson().Contains("pictureUrl")){
								giftInfoModels[i]=new GiftInfoModel(
									int.Parse(msgDatas[i]["messageData"]["messageId"].ToString()),
									int.Parse(msgDatas[i]["memberData"]["memberId"].ToString()),
									msgDatas[i]["messageData"]["title"].ToString(),
									msgDatas[i]["messageData"]["content"].ToString(),
									msgDatas[i]["messageData"]["pictureUrl"].ToString(),
									msgDatas[i]["messageData"]["type"].ToString(),
									int.Parse(msgDatas[i]["messageData"]["genre"].ToString()),
									msgDatas[i]["messageData"]["createDt"].ToString(),
									int.Parse(msgDatas[i]["isRead"].ToString()),
									int.Parse(msgDatas[i]["isReceived"].ToString()),
									string.Empty,
									int.Parse(msgDatas[i]["messageData"]["cp"].ToString()),
									int.Parse(msgDatas[i]["messageData"]["points"].ToString())
									);


							}else{
								giftInfoModels[i]=new GiftInfoModel(
									int.Parse(msgDatas[i]["messageData"]["messageId"].ToString()),
									int.Parse(msgDatas[i]["memberData"]["memberId"].ToString()),
									msgDatas[i]["messageData"]["title"].ToString(),
									msgDatas[i]["messageData"]["content"].ToString(),
									String.Empty,
									msgDatas[i]["messageData"]["type"].ToString(),
									int.Parse(msgDatas[i]["messageData"]["genre"].ToString()),
									msgDatas[i]["messageData"]["createDt"].ToString(),
									int.Parse(msgDatas[i]["isRead"].ToString()),
									int.Parse(msgDatas[i]["isReceived"].ToString()),
									string.Empty,
									int.Parse(msgDatas[i]["messageData"]["cp"].ToString()),
									int.Parse(msgDatas[i]["messageData"]["points"].ToString())
									);
							}
						}

						// The row is named by its index, and ClickInfo later passes that name as
						// SelectId.
						GameObject item1=Instantiate(InfoItem);
						item1.name=i.ToString();
						item1.transform.parent=transform;
						RectTransform Rectitem=item1.GetComponent<RectTransform>();
						Infos.Add(item1);
						// Rows are spaced 175 units apart starting at -95, so row 0 sits at y -95
						// and row 2 at y -445.
						Rectitem.anchoredPosition3D=new Vector3(0, -95-i*175, 0);
						Rectitem.offsetMax=new Vector2(-20,Rectitem.offsetMax.y);
						Rectitem.offsetMin=new Vector2(5,Rectitem.offsetMin.y);
						Rectitem.localScale=new Vector3(1f,1f,1f);
						// Assigning the model makes ClickInfo draw the row's icon, texts and date
						// at once.
						item1.GetComponent<ClickInfo>().GiftInfoModel=giftInfoModels[i];
					}
					// The list scrolls back to the top after each rebuild.
					gameObject.GetComponent<RectTransform>().anchoredPosition3D=new Vector3(gameObject.GetComponent<RectTransform>().anchoredPosition3D.x,0,0);

					popController.CloseStatus();
				}else{//no message
					// A successful reply without a "data" field counts as an empty list: the
					// no-message image is shown and old rows are cleared.
					noMessageImage.enabled=true;
					if(Infos.Count!=0){
						for(int i=0;i<Infos.Count;i++){
							Destroy(Infos[i]as GameObject);
						}
						Infos.Clear();
					}
					popController.CloseStatus();
				}

			}else{
				// On a server-side failure the message shown comes from data.msg.
				popController.SetErrorStatus(jd ["data"] ["msg"].ToString());
				popController.retry+=new EventHandler(RetryMessage);
			}
		} else {
			popController.SetErrorStatus(mContent);
			popController.retry+=new EventHandler(RetryMessage);
		}
	}

	/// <summary>
	/// The list request is sent again with the shared dic as it stands, without rebuilding it, so
	/// it sends whatever parameters the last-built request left there.
	/// </summary>
	private void RetryMessage(System.Object sender,System.EventArgs e){
		popController.retry-=new EventHandler(RetryMessage);
		hp.HTTPPost(hp.GetMessageList(),dic,MessageLoaded);
		popController.SetLoadingStatus();
	}

	void Update () {

	}

	public void BackToHomeBtn(){
		audioSource.PlayOneShot(BgmController.Instance.GetDefaultBgmByName("se20_Button Tap"));
		GameEnvironment.Instance.SceneManager.LoadScreen(SceneName.SceneNameWithType(SceneType.SceneType_Home));
	}
}
