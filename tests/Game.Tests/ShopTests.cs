/*
 * Tests the shop screens against the in-process game server. Open reloads the server data set,
 * applies any edit to its first member and copies that member's level, CP, points and gacha fields
 * into the client Player. It then marks boot done and runs an optional hook before loading the
 * scene. Tests read client UI state and compare it with server.Requests and server.State to see
 * what was posted and credited.
 */
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

public class ShopTests
{
	/// <summary>The member of the data set (level 3, 1000 CP, 50 gems) logged in, the shop's config tables and the BGM
	/// bundles in place, then the scene loaded.</summary>
	public static GameServer.Server Open(string scene, System.Action<JsonObject> member = null, System.Action beforeLoad = null)
	{
		// Reset comes first so the member edit below changes freshly loaded data and not what an
		// earlier test left behind.
		GameServer.Server server = ServerFixture.Reset();
		JsonObject m = server.State["members"][0].AsObject();
		// The edit lands on the server member before its values are copied to the Player, so
		// client and server start from the same numbers.
		if (member != null) member(m);
		Harness.Start();
		Player p = PlayerController.Instance.getPlayer();
		p.MemberId = 1;
		p.setLevel((int)m["level"]);
		p.setCp((int)m["cp"]);
		p.setBaoshi((int)m["points"]);
		p.GachaTimes = (int)m["gachaTimes"];
		p.TrainCharacterId = (int)m["trainCharacterId"];
		// The Player starts with IsRecharge 0; the purchase test later sees it become 1 and the
		// free-gift column hide.
		p.IsRecharge = 0;
		Harness.Booted();
		// The hook runs after boot and before the shop scene, so LevelUp can visit the home screen
		// first and PlayerPrefs can be set before the shop reads them.
		if (beforeLoad != null) beforeLoad();
		Harness.Load(scene);
		Harness.Wait(0.5f);
		return server;
	}

	/// <summary>
	/// Reads the server's current copy of the member, so values credited by posted requests show up
	/// here.
	/// </summary>
	static JsonObject Member(GameServer.Server server) { return server.State["members"][0].AsObject(); }

	/// <summary>For a level-1 member: its training exp collected on the home screen, a member level-up (to 2), which
	/// starts the 10-hour offer.</summary>
	public static void LevelUp()
	{
		PlayerPrefs.SetInt("guided", 1);
		Harness.Load("GameHomeScene");
		Harness.Wait(0.5f);
		// Harness.Call invokes a method by "Class.Method" name. Collecting the exp is what raises
		// the level-1 member to level 2.
		Harness.Call("GameHomeLayer.ObtainExp");
		Harness.Wait(1.5f);
	}

	[Fact]
	public void HeroShopListsTheHeroesOnSaleMarksOwnedOnesAndCountsDownTheOffer()
	{
		// The member starts at level 1, so after LevelUp the shop opens at level 2 with the offer
		// running and the level-2 pack on its button.
		GameServer.Server server = Open("GameShopScene", m => m["level"] = 1, LevelUp);
		ShopController shop = Harness.Find<ShopController>();
		ShopHeroItem[] items = Engine.ActiveComponents<ShopHeroItem>().ToArray();
		Assert.Equal(new[] { "Kaito", "Shion", "Koki", "Hosho" }, items.Select(i => i.nameText.text));
		// All four heroes are owned at the start, so every item's button is disabled.
		Assert.All(items, i => Assert.False(i.GetComponent<Button>().enabled));
		Assert.Equal(shop.herobgSprite.Take(4), items.Select(i => i.GetComponent<Image>().sprite));
		Assert.True(shop.freeGiftColum.activeSelf);
		Assert.Equal("シャッフルガチャ3回+200CP", shop.duboTitle.text);
		Assert.Equal("gacha3_lv2", shop.iapbutton.productId);
		// One second into the 10-hour offer, the countdown reads 09:59 in hours and minutes.
		Harness.Wait(1);
		Assert.Equal("あと09:59で終了", shop.duboText.text);

		// A hero the member lacks can be tapped open; a focus reloads the list.
		server.State["characters"].AsArray().RemoveAt(5);
		// Regaining focus fetches the store list again, which is the second GetStoreList request,
		// and the list now sees the removed character as not owned.
		Engine.RaiseFocus(true);
		Harness.Wait(0.5f);
		Assert.Equal(2, ServerFixture.Count("GetStoreList"));
		items = Engine.ActiveComponents<ShopHeroItem>().ToArray();
		Assert.Equal(4, items.Length);
		Assert.True(items[3].GetComponent<Button>().enabled);
		// "#3" picks the fourth ShopHeroItem, the hero the member no longer owns.
		Harness.Call("ShopHeroItem#3.OnClick");
		Harness.Wait(0.1f);
		ShopHeroItemFull full = Harness.Find<ShopHeroItemFull>();
		Assert.Equal(new[] { "Hosho", "Treasure", "8000CP / 80" }, new[] { full.nameText.text, full.skillNameText.text, full.priceText.text });
	}

	[Fact]
	public void TabsSwitchAndTheHomeScreensShortcutOpensTheInAppTab()
	{
		// The "istoshop" flag, set before load, opens the in-app tab, and the shop deletes the key
		// once it has read it.
		Open("GameShopScene", null, () => PlayerPrefs.SetInt("istoshop", 1));
		ShopPanelController panel = Harness.Find<ShopPanelController>();
		Assert.True(panel.innerShopPanel.activeSelf);
		Assert.False(PlayerPrefs.HasKey("istoshop"));
		Assert.Equal(new[] { "X5個", "￥120", "X500個", "￥9800" }, new[] { Harness.Find<InnerLoadCsv>().pointCountText.text, Harness.Find<InnerLoadCsv>().moneyText.text,
			Engine.ActiveComponents<InnerLoadCsv>().Last().pointCountText.text, Engine.ActiveComponents<InnerLoadCsv>().Last().moneyText.text });
		Harness.Call("ShopPanelController.GoHeroShop");
		Assert.True(panel.HeroPanel.activeSelf);
		Assert.False(panel.innerShopPanel.activeSelf);
		Harness.Call("ShopPanelController.GotoInnerShop");
		Assert.True(panel.innerShopPanel.activeSelf && !panel.HeroPanel.activeSelf);
		Harness.Call("ShopPanelController.GoNiudan");
		Harness.Wait(0.5f);
		Assert.Equal("GameDuBoScene", Harness.ActiveScene);
		// The gacha scene records the shop as the scene to go back to.
		Assert.Equal(SceneType.SceneType_Shop, GamplingController.preScene);
	}

	[Fact]
	public void PurchasesStayUnpaidUntilTheStoreReportsThem()
	{
		GameServer.Server server = Open("GameShopScene", m => m["level"] = 1, LevelUp);
		ShopController shop = Harness.Find<ShopController>();
		Assert.True(shop.freeGiftColum.activeSelf);
		// PurchaseProduct alone posts nothing. The server member keeps the values it had after the
		// level-up (0 gacha, 55 points, 1100 CP).
		foreach (IAPButton b in Engine.ActiveComponents<IAPButton>().ToList()) b.PurchaseProduct();
		Harness.Wait(0.5f);
		Assert.Equal(0, ServerFixture.Count("BuyGachaTimes") + ServerFixture.Count("BuyDiamond"));
		Assert.Equal(new[] { 0, 55, 1100 }, new[] { (int)Member(server)["gachaTimes"], (int)Member(server)["points"], (int)Member(server)["cp"] });

		// The store's completion (raised here by the test) credits the pack of the member's level.
		shop.iapbutton.onPurchaseComplete.Invoke(new Product());
		Harness.Wait(0.5f);
		GameServer.Request buy = server.Requests.Single(r => r.Name == "BuyGachaTimes");
		Assert.Equal(new[] { "3", "200" }, new[] { buy.Form["gachaTimes"], buy.Form["cp"] });
		Assert.Equal(3, PlayerController.Instance.getPlayer().GachaTimes);
		Assert.Equal(1, PlayerController.Instance.getPlayer().IsRecharge);
		Assert.False(shop.freeGiftColum.activeSelf);

		// Buying 25 points posts count 25, and 55 + 25 = 80 appears on both the client and the
		// server.
		Harness.Call("ShopPanelController.BoutghtPoints", "25");
		Harness.Wait(0.5f);
		Assert.Equal("25", server.Requests.Single(r => r.Name == "BuyDiamond").Form["count"]);
		Assert.Equal(80, PlayerController.Instance.getPlayer().getBaoshi());
		Assert.Equal(80, (int)Member(server)["points"]);
	}

	[Fact]
	public void LegalPagesOpenInTheWebViewAndAFailedPageOffersRetry()
	{
		GameServer.Server server = Open("GameShopScene");
		UseWithCodeSceneManager web = Harness.Find<UseWithCodeSceneManager>();
		PopUpController pop = Harness.Find<PopUpController>();
		Harness.Call("ShopPanelController.zijinfa");
		// The cancel image shows while the page loads and is hidden once the page has been fetched
		// once.
		Assert.True(web.webViewCancelImage.activeSelf);
		Harness.Wait(0.2f);
		Assert.Equal(1, ServerFixture.Count("zjj.html"));
		Assert.False(web.webViewCancelImage.activeSelf);
		Assert.NotEqual(DTIGameConfig.webviewNotFound, pop.messageText.text);
		Harness.Call("UseWithCodeSceneManager.StopWebview");
		Harness.Wait(0.1f);
		Assert.Null(GameObject.Find("WebView"));

		// A page that is not there shows the not-found message; Retry loads the same page again.
		Harness.Call("UseWithCodeSceneManager.OpenButtonClicked", server.Root + "none.html");
		Harness.Wait(0.2f);
		Assert.Equal(DTIGameConfig.webviewNotFound, pop.messageText.text);
		pop.Retry();
		Harness.Wait(0.2f);
		Assert.Equal(2, ServerFixture.Count("none.html"));
		Assert.True(pop.ErrorMessage.activeSelf);
		Harness.Call("ShopPanelController.tedingshang");
		Harness.Wait(0.2f);
		Assert.Equal(1, ServerFixture.Count("tds.html"));
	}
}
