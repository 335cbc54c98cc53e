/*
 * Covers the mail screen: the message list, reading, claiming and deleting messages, and the gift
 * tab. MailServer.Open loads the scene against a server holding the messages and can first change
 * their state. Rows sorts the list rows by their numeric object names, so a row index matches the
 * order on screen. Open taps a row and waits for its detail view.
 */
using System.IO;
using System.IO.Compression;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MailTests
{
	/// <summary>
	/// Rows are sorted by the number in their name, not by FindObjectsOfType's order, so "10" comes
	/// after "9". A non-numeric row name would make int.Parse throw.
	/// </summary>
	static ClickInfo[] Rows() { return Object.FindObjectsOfType<ClickInfo>().OrderBy(r => int.Parse(r.name)).ToArray(); }

	static void Open(int row)
	{
		Rows()[row].ClickInfoBtn();
		Harness.Wait(0.1f);
	}

	[Fact]
	public void ListShowsMessagesWithUnreadMarks()
	{
		GameServer.Server s = MailServer.Open("GameInfoScene");
		Assert.Equal("1", MailServer.Form(s, "GetMessageList", "memberId"));
		ClickInfo[] rows = Rows();
		Assert.Equal(new[] { "ログインボーナス", "ライブ報酬", "メンテナンスのお知らせ", "ようこそ" }, rows.Select(r => r.tittleText.text));
		Assert.Equal(new[] { "noReadnoRecSprite", "ReadnoRecSprite", "noReadSprite", "isReadSprite" }, rows.Select(r => r.iconImage.sprite.name));
		Assert.Equal("[お知らせ]", rows[2].typeText.text);
	}

	[Fact]
	public void OpeningAMessageShowsItAndClosingMarksItRead()
	{
		// Closing the opened message posts ReadMessage for id 2 and switches that row to the read
		// icon.
		GameServer.Server s = MailServer.Open("GameInfoScene");
		Open(2);
		LoadGiftInfo info = Harness.Find<LoadGiftInfo>();
		Assert.Equal("メンテナンスのお知らせ", info.title.text);
		Assert.Equal("\n明日の午前にメンテナンスを行います。", info.content.text);
		Assert.True(info.bannerImage.enabled);
		Assert.False(info.itemContent.gameObject.activeSelf);
		Harness.Call("GameInfoController.CloseInfo");
		Harness.Wait(0.2f);
		Assert.Equal("2", MailServer.Form(s, "ReadMessage", "messageId"));
		Assert.Equal("isReadSprite", Rows()[2].iconImage.sprite.name);
	}

	[Fact]
	public void RewardShowsAtMostThreeCardsAndSlotsComeBack()
	{
		MailServer.Open("GameInfoScene");
		LoadGiftInfo info = Harness.Find<LoadGiftInfo>();
		Transform slots = info.item.transform.GetChild(1);
		Open(1);
		Assert.Equal("5", info.pointsText.text);
		Assert.False(info.cp.activeSelf);
		Assert.Equal(new[] { true, false, false }, Enumerable.Range(0, 3).Select(i => slots.GetChild(i).gameObject.activeSelf));
		Assert.False(info.removeBtn.interactable);
		Open(0);
		Assert.Equal("500", info.cpText.text);
		Assert.Equal(new[] { true, true, true }, Enumerable.Range(0, 3).Select(i => slots.GetChild(i).gameObject.activeSelf));
		Assert.Equal(new[] { "X2", "X1", "X1" }, Enumerable.Range(0, 3).Select(i => slots.GetChild(i).GetComponent<Card>().text.text));
		Assert.Equal("kaito", slots.GetChild(2).GetComponent<Card>().hero.sprite.name);
	}

	/// <summary>
	/// Claiming message 4 adds 500 CP (1000 to 1500) and 10 gems (50 to 60) and marks the row read.
	/// Delete is only enabled once the reward is claimed, and deleting removes the row from the
	/// list.
	/// </summary>
	[Fact]
	public void ClaimAddsTheClickedRewardAndThenDeleteRemovesIt()
	{
		GameServer.Server s = MailServer.Open("GameInfoScene");
		Player player = PlayerController.Instance.getPlayer();
		player.setCp(1000);
		player.setBaoshi(50);
		Open(0);
		Harness.Call("GameInfoController.ReveiveMes");
		Harness.Wait(0.2f);
		Assert.Equal("4", MailServer.Form(s, "ReceiveMessage", "messageId"));
		Assert.Equal(1500, player.getCp());
		Assert.Equal(60, player.getBaoshi());
		Assert.Equal("isReadSprite", Rows()[0].iconImage.sprite.name);
		Open(0);
		Assert.True(Harness.Find<LoadGiftInfo>().removeBtn.interactable);
		Harness.Call("GameInfoController.RemoveMes");
		Harness.Wait(0.2f);
		Assert.Equal("4", MailServer.Form(s, "DeleteMessage", "messageId"));
		Assert.Equal(new[] { "ライブ報酬", "メンテナンスのお知らせ", "ようこそ" }, Rows().Select(r => r.tittleText.text));
	}

	/// <summary>
	/// The second claim must show the server's error text as it was sent.
	/// </summary>
	[Fact]
	public void ClaimingTwiceShowsTheServersError()
	{
		MailServer.Open("GameInfoScene");
		Open(0);
		Harness.Call("GameInfoController.ReveiveMes");
		Harness.Wait(0.2f);
		Harness.Call("GameInfoController.ReveiveMes");
		Harness.Wait(0.2f);
		Assert.Equal("already received", Harness.Find<PopUpController>().messageText.text);
	}

	[Fact]
	public void ARewardWithoutItemsMaySayItemInItsTitle()
	{
		// Message 3 becomes a genre 2 reward worth 100 CP and no gems, with a title containing
		// "item". Its detail must still hide the item area.
		MailServer.Open("GameInfoScene", s =>
		{
			var m = s.State["messages"][3]["messageData"];
			(m["genre"], m["title"], m["cp"], m["points"]) = (2, "New item shop", 100, 0);
		});
		Assert.Equal("New item shop", Rows()[3].tittleText.text);
		Open(3);
		Assert.Equal("100", Harness.Find<LoadGiftInfo>().cpText.text);
		Assert.False(Harness.Find<LoadGiftInfo>().item.activeSelf);
	}

	[Fact]
	public void GiftTabExpandsARowAndMovesTheOthers()
	{
		// Gift rows are sorted by name. Expanding the second one moves it to x = 1000 and pushes
		// the third down to -620, while the first stays at -100.
		MailServer.Open("GameInfoScene");
		Harness.Call("GiftInfoLayerController.Gift");
		Assert.True(Harness.Find<GiftButtonController>().highlight.activeSelf);
		Assert.False(Harness.Find<InfoButtonController>().highlight.activeSelf);
		RectTransform[] gifts = Object.FindObjectsOfType<ClickGift>().OrderBy(g => g.name).Select(g => (RectTransform)g.transform).ToArray();
		gifts[1].GetComponent<ClickGift>().ClickGiftBtn();
		Assert.Equal(new Vector2(0, -100), gifts[0].anchoredPosition);
		Assert.Equal(new Vector2(1000, -280), gifts[1].anchoredPosition);
		Assert.Equal(new Vector2(0, -620), gifts[2].anchoredPosition);
		Harness.Call("GameGiftController.BackToHomeBtn");
		Harness.Wait(0.5f);
		Assert.Equal("GameHomeScene", Harness.ActiveScene);
	}
}
