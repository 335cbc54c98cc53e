/*
 * Tests the capsule draw screen (GamplingController) against the scripted server. Open loads
 * GameDuBoScene through ShopTests.Open. Draw seeds Unity's Random, presses the draw button and
 * waits out the draw, so the five capsules follow the seed table above. Collect opens the prize
 * box and confirms it, returning the characterItem posted by the last ItemUpdate. The tests then
 * check the CostDiamond charges, gems, the graded result and the items per hero.
 */
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class DrawTests
{
	// Random seeds whose five capsules (table 18's odds) are: 18 Akari,Akari,Kaito,Kaito,Mikoto; 2 Koki,Kaito,Akari,
	// Hosho,Akari; 10 Hosho,Koki,Koki,Koki,Koki. With seed 18's Kaito locked, a redraw by 3 gives Mikoto,Koki,Kaito,
	// Kaito,Hosho and by 9 Kaito,Kaito,Kaito,Kaito,Akari.
	static GameServer.Server Open(System.Action<JsonObject> member = null, System.Action beforeLoad = null)
	{
		return ShopTests.Open("GameDuBoScene", member, beforeLoad);
	}

	static string[] Capsules(GamplingController g) { return g.niudanCol.Select(n => n._niudan.getName()).ToArray(); }

	static void Draw(int seed)
	{
		UnityEngine.Random.InitState(seed);
		Harness.Call("GamplingController.CPBtn");
		// 4.5 seconds of game time lets the draw finish and the grade be set before the test reads
		// it.
		Harness.Wait(4.5f);
	}

	static string LastItemUpdate()
	{
		// characterItem lists six heroes as "hero:five counts" joined by "|". The tests below find
		// Akari as hero 1, Kaito as 3 and Koki as 5.
		return ServerFixture.Server.Requests.Last(r => r.Name == "ItemUpdate").Form["characterItem"];
	}

	/// <summary>Opens the prize box, collects it and answers the items it posted.</summary>
	static string Collect()
	{
		Harness.Call("GamplingController.popUpReceivebox");
		Harness.Call("GamplingController.setResBTN");
		Harness.Wait(0.5f);
		return LastItemUpdate();
	}

	[Fact]
	public void DrawPaysGemsAndGradesTheFiveCapsules()
	{
		GameServer.Server server = Open();
		GamplingController g = Harness.Find<GamplingController>();
		Assert.Equal(1, ServerFixture.Count("GetMemberInfo"));
		Assert.Equal("10", g.costText.text);
		Draw(18);
		Assert.Equal("10", server.Requests.Single(r => r.Name == "CostDiamond").Form["count"]);
		Assert.Equal(new[] { "Akari", "Akari", "Kaito", "Kaito", "Mikoto" }, Capsules(g));
		Assert.Equal(g.niudanHeroPicture[2], g.niudanCol[2].img.sprite);
		Assert.Equal(Gashapon.AABBD, g.GameResult);
		// The player starts with 50 gems: 50 - 10 = 40, in both the player and the server's member
		// record.
		Assert.Equal(40, PlayerController.Instance.getPlayer().getBaoshi());
		Assert.Equal(40, (int)server.State["members"][0]["points"]);
		// After a draw with nothing locked, the cost label shows 無料 and not a price.
		Assert.Equal("無料", g.costText.text);
		Assert.Equal(g.resultSprites[4], g.shouquImage.transform.GetChild(1).GetComponent<UnityEngine.UI.Image>().sprite);
	}

	[Fact]
	public void LockedHeroStaysAndEachRedrawCostsMore()
	{
		GameServer.Server server = Open();
		GamplingController g = Harness.Find<GamplingController>();
		Draw(18);
		// Locking capsule 2 (Kaito) also locks capsule 3, its pair partner, and the redraw price
		// drops to 5.
		Harness.Call("GamplingController.SetName", "niudanCol2");
		Assert.True(g.niudanCol[2].Isloacked && g.niudanCol[3].Isloacked && !g.niudanCol[0].Isloacked);
		Assert.Equal("5", g.costText.text);
		Draw(2);
		Draw(10);
		// 10 for the first draw, 5 for the first redraw, 10 for the second; 50 - 25 leaves the 25
		// gems checked below.
		Assert.Equal(new[] { "10", "5", "10" }, server.Requests.Where(r => r.Name == "CostDiamond").Select(r => r.Form["count"]));
		Assert.Equal(2, g.choupaiCount);
		Assert.Equal(new[] { "Kaito", "Kaito" }, new[] { g.niudanCol[2]._niudan.getName(), g.niudanCol[3]._niudan.getName() });
		Assert.Equal(25, PlayerController.Instance.getPlayer().getBaoshi());
	}

	[Fact]
	public void CollectingPostsTheGradesItemsPerHero()
	{
		GameServer.Server server = Open();
		GamplingController g = Harness.Find<GamplingController>();
		Draw(18);
		Harness.Call("GamplingController.popUpReceivebox");
		Assert.Equal(2, Engine.ActiveComponents<Card>().Count());
		Harness.Call("GamplingController.setResBTN");
		Harness.Wait(0.5f);
		// Seed 18's two pairs (Akari, Kaito) give heroes 1 and 3 two of the second item each.
		Assert.Equal("1:0,2,0,0,0|2:0,0,0,0,0|3:0,2,0,0,0|4:0,0,0,0,0|5:0,0,0,0,0|6:0,0,0,0,0", LastItemUpdate());
		Assert.Equal(4, (int)server.State["characters"][0]["mcount"]);
		Assert.Equal(0, Engine.ActiveComponents<Card>().Count());
		// BackToShop goes back to the scene named in preScene, set here to the shop.
		GamplingController.preScene = SceneType.SceneType_Shop;
		Harness.Call("GamplingController.BackToShop");
		Harness.Wait(0.5f);
		Assert.Equal("GameShopScene", Harness.ActiveScene);
	}

	[Fact]
	public void OnePairAndFourOfAKindPayTheirItems()
	{
		Open();
		Draw(2);
		Assert.Equal(Gashapon.AABCD, Harness.Find<GamplingController>().GameResult);
		// Seed 2's one Akari pair gives hero 1 one of the second item.
		Assert.StartsWith("1:0,1,0,0,0|", Collect());
		Draw(10);
		Assert.Equal(Gashapon.AAAAD, Harness.Find<GamplingController>().GameResult);
		// Seed 10's four Kois give hero 5 one of the fourth item.
		Assert.Contains("|5:0,0,0,1,0|", Collect());
	}

	[Fact]
	public void LockedRedrawsGradeOnePairAndFourOfAKind()
	{
		Open();
		GamplingController g = Harness.Find<GamplingController>();
		// Each round draws seed 18 again, so Kaito is locked before the redraw. Seed 3's redraw
		// holds one Kaito pair (hero 3, second item) and seed 9's holds four Kaitos (hero 3,
		// fourth item).
		foreach (int seed in new[] { 3, 9 }) {
			Draw(18);
			Harness.Call("GamplingController.SetName", "niudanCol2");
			Draw(seed);
			Assert.Equal(seed == 3 ? Gashapon.AABCD : Gashapon.AAAAD, g.GameResult);
			Assert.Contains(seed == 3 ? "|3:0,1,0,0,0|" : "|3:0,0,0,1,0|", Collect());
		}
	}

	[Fact]
	public void FreeDrawsGoFirstAndTooFewGemsOnlyWarn()
	{
		// One stored free draw is used before gems: UseGachaTimes is posted instead of
		// CostDiamond.
		GameServer.Server server = Open(m => m["gachaTimes"] = 1);
		GamplingController g = Harness.Find<GamplingController>();
		Assert.Equal("無料 1", g.costText.text);
		Draw(2);
		Assert.Equal(1, ServerFixture.Count("UseGachaTimes"));
		Assert.Equal(0, ServerFixture.Count("CostDiamond"));
		Assert.Equal(0, PlayerController.Instance.getPlayer().GachaTimes);
		Assert.Equal("無料", g.costText.text);
		Harness.Call("GamplingController.popUpReceivebox");
		Harness.Call("GamplingController.setResBTN");
		Assert.Equal("10", g.costText.text);

		// 5 gems are below the 10-gem price, so the draw only shows the shortage message and
		// charges nothing.
		PlayerController.Instance.getPlayer().setBaoshi(5);
		Draw(2);
		Assert.Equal(0, ServerFixture.Count("CostDiamond"));
		Assert.Equal("DTIジュエルが不足しています\nショップで購入してください", g.normalPopMessageController.messageText.text);
	}

	[Fact]
	public void FreeDrawPackStaysUnpaidUntilTheStoreReportsIt()
	{
		GameServer.Server server = Open(m => m["level"] = 1, ShopTests.LevelUp);
		GamplingController g = Harness.Find<GamplingController>();
		Assert.True(g.freeGiftGB.activeSelf);
		Harness.Call("GamplingController.BuyThreeBtn");
		g.iapbutton.PurchaseProduct();
		Harness.Wait(0.5f);
		Assert.Equal(0, ServerFixture.Count("BuyGachaTimes"));
		Assert.Equal(0, (int)server.State["members"][0]["gachaTimes"]);

		// Raising the event as the store would adds 3 free draws and hides the offer.
		g.iapbutton.onPurchaseComplete.Invoke(new Product());
		Harness.Wait(0.5f);
		Assert.Equal(3, (int)server.State["members"][0]["gachaTimes"]);
		Assert.Equal("無料 3", g.costText.text);
		Assert.False(g.freeGiftGB.activeSelf);
	}

	[Fact]
	public void FocusDuringADrawKeepsTheDrawAndTheOfferCountdown()
	{
		Open(m => m["level"] = 1, ShopTests.LevelUp);
		GamplingController g = Harness.Find<GamplingController>();
		Harness.Call("GamplingController.CPBtn");
		Harness.Wait(1);
		Engine.RaiseFocus(true);
		Harness.Wait(4);
		Assert.Equal(3, ServerFixture.Count("GetMemberInfo"));  // home's, the draw screen's and the focus's
		Assert.Equal("無料", g.costText.text);
		// The offer countdown keeps running through the focus event.
		Assert.Contains("あと09:59で終了", g.freeGiftGB.GetComponentInChildren<UnityEngine.UI.Text>().text);
	}
}
