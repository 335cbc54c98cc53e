/*
 * Checks the training panel on the home screen and the item scene, using HeroTests.Open so each
 * test starts from the same server and client state. OpenPanel opens the panel for the player's
 * current training character and waits for its requests. Tests tap cards and panel buttons
 * directly, then compare the scene's text with the server's recorded forms and character state.
 */
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ItemTests
{
	static GameYuChengPanel OpenPanel()
	{
		GameYuChengPanel panel = Harness.Find<GameYuChengPanel>();
		// The panel opens for the character the player is training now, so it follows any earlier
		// change of training character.
		panel.openYuchengPanel(PlayerController.Instance.getPlayer().TrainCharacterId);
		Harness.Wait(0.5f);
		return panel;
	}

	/// <summary>
	/// Akari's S card reads X2 and Kaito's is empty. Confirming the change stores character id 3 in
	/// both the player and the server's member.
	/// </summary>
	[Fact]
	public void OpenTheTrainingPanelAndChangeTheTrainingCharacter()
	{
		GameServer.Server server = HeroTests.Open("GameHomeScene");
		GameYuChengPanel panel = OpenPanel();
		Assert.Equal(6, Engine.ActiveComponents<HttpYuchengPlayerChoose>().Count());
		Assert.Equal("Akari", panel.introductionLayer.heroName.text);
		Assert.Equal("Lv.2", panel.introductionLayer.heroLevel.text);
		Assert.Equal("X2", panel.s_card.GetComponent<Card>().text.text);
		Engine.ActiveComponents<HttpYuchengPlayerChoose>().ElementAt(2).HitHero();
		Harness.Wait(0.1f);
		Assert.Equal("Kaito", panel.introductionLayer.heroName.text);
		Assert.Equal("", panel.s_card.GetComponent<Card>().text.text);
		panel.updateYuchengCharacter();
		Harness.Wait(0.5f);
		Assert.Equal(3, PlayerController.Instance.getPlayer().TrainCharacterId);
		Assert.Equal(3, (int)server.State["members"][0]["trainCharacterId"]);
		// Opening again lays the cards out anew, without the old ones.
		panel = OpenPanel();
		Assert.Equal(6, Engine.ActiveComponents<HttpYuchengPlayerChoose>().Count());
		Assert.Equal("Kaito", panel.introductionLayer.heroName.text);
		panel.closePanel();
		Assert.False(panel.bgPanel.enabled);
		// The exp hint is what Kaito (level 1, 50 exp, 100 to level 2) can take, not Akari's.
		Harness.Call("GameHomeLayer.ObtainExp");
		Harness.Wait(1.5f);
		Assert.Contains("obtainExpHint: +50EXP", Harness.Texts());
	}

	/// <summary>
	/// One plus leaves 2 items worth 20 exp, which is 10 per item. The server's S count drops to 0,
	/// and its total exp goes from 150 to 170. The member rises from level 1 to 2 with 140 exp, and
	/// the panel shows the character's new 170.
	/// </summary>
	[Fact]
	public void UseItemsForExperienceFromTheTrainingPanel()
	{
		GameServer.Server server = HeroTests.Open("GameHomeScene", s => s.State["members"][0]["level"] = 1);
		GameYuChengPanel panel = OpenPanel();
		panel.sClick();
		UseItemPanel use = Harness.Find<UseItemPanel>();
		use.box.plus();
		Assert.Equal("20", use.expText.text);
		use.useItem();
		Harness.Wait(0.5f);
		GameServer.Request request = server.Requests.Single(r => r.Name == "UseItem");
		Assert.Equal(new[] { "1", "1", "2", "20" }, new[] { "characterId", "itemType", "itemCount", "exp" }.Select(k => request.Form[k]));
		Assert.Equal(0, (int)ServerFixture.Character(server, 1)["scount"]);
		Assert.Equal(170, (int)ServerFixture.Character(server, 1)["totalExp"]);
		Player player = PlayerController.Instance.getPlayer();
		Assert.Equal(2, player.getLevel());
		Assert.Equal(140, player.Exp);
		// A member level-up shows its bonus (home.json: 100 CP and 5 gems a level).
		Assert.Contains(">2<", Harness.Find<GameLevelUpLayer>().title.text);
		Assert.Equal("100", Harness.Find<GameLevelUpLayer>().cpText.text);
		Assert.Equal("", panel.s_card.GetComponent<Card>().text.text);
		Assert.Equal("170", panel.performanceLayer.currentExp.text);
	}

	/// <summary>
	/// Only cards whose parent holds an ItemSceneController are counted, which leaves out the other
	/// Card objects in the scene. Selling 2 items for 10 CP takes CP from 1000 to 1010 and leaves 3
	/// cards.
	/// </summary>
	[Fact]
	public void SeeAndSellItemsInTheItemScene()
	{
		GameServer.Server server = HeroTests.Open("GameItemScene");
		Card[] cards = Engine.ActiveComponents<Card>().Where(c => c.transform.parent != null && c.transform.parent.GetComponent<ItemSceneController>() != null).ToArray();
		Assert.Equal(4, cards.Length);
		Assert.Equal("X2", cards[0].text.text);
		cards[0].Clicked();
		UseItemPanel use = Harness.Find<UseItemPanel>();
		use.box.plus();
		Assert.Equal("10", use.cpText.text);
		use.sellItem();
		Harness.Wait(0.5f);
		Assert.Equal("10", server.Requests.Single(r => r.Name == "SellItem").Form["cp"]);
		Assert.Equal(1010, PlayerController.Instance.getPlayer().getCp());
		Assert.Equal(3, Engine.ActiveComponents<Card>().Count(c => c.transform.parent != null && c.transform.parent.GetComponent<ItemSceneController>() != null));
		// preScene is set so that GoShop has a previous screen to return to.
		GameItemSceneController.preScene = SceneType.SceneType_Shop;
		Harness.Find<GameItemSceneController>().GoShop();
		Harness.Wait(0.1f);
		Assert.Equal("GameShopScene", Harness.ActiveScene);
	}

	/// <summary>
	/// The server's S count is set to 0 after the scene has loaded, so the client still shows the
	/// item. Using it must show the shortage hint with no OK button and leave CP at 1000.
	/// </summary>
	[Fact]
	public void UsingAnItemTheServerNoLongerHasWarns()
	{
		GameServer.Server server = HeroTests.Open("GameItemScene");
		ServerFixture.Character(server, 1)["scount"] = 0;
		Engine.ActiveComponents<Card>().First(c => c.transform.parent != null && c.transform.parent.GetComponent<ItemSceneController>() != null).Clicked();
		Harness.Find<UseItemPanel>().useItem();
		Harness.Wait(0.5f);
		PopMessageController pop = Harness.Find<PopMessageController>();
		Assert.Equal("アイテムが足りません。", pop.hintText.text);
		Assert.False(pop.okButton.activeSelf);
		Assert.Equal(1000, PlayerController.Instance.getPlayer().getCp());
	}
}
