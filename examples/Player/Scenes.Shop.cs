// The host's part of the shop scenes: the shop (GameShopScene: its back button's layer, the hero shop list with its item
// prefabs and the draw-pack purchase button, the in-app tab's six gem packs with their store ids by PointPack.csv's pack
// numbers, the legal pages' web view) and the capsule draw (GameDuBoScene: five capsules, the reward box with its card
// prefab, the draw's tutorial panel).
using UnityEngine;

public static partial class Scenes
{
	static void RegisterShop()
	{
		SceneSpec shop = new SceneSpec("GameShopScene")
			.Add("Main Camera", "MainCamera", "Camera", "HttpHandle")
			.Add("GlobalBtnAudio", "GlobalBtnAudio", "AudioSource")
			.Add("Canvas", null, "CanvasScaler", "SuitForScreen", "ShopPanelController", "UseWithCodeSceneManager", "GameShopLayer")
			.With(LevelBar)
			.Add("Canvas/HeroPanel/Scroll/Content", null, "ShopController").Array("herobgSprite", 4)
			.Add("Canvas/HeroPanel/FreeGift/Title", null)
			.Add("Canvas/HeroPanel/FreeGift/BuyButton", null, "UnityEngine.Purchasing.IAPButton")
			.Inactive("Canvas/InnerShopPanel");
		for (int i = 1; i <= 6; i++) shop.Add("Canvas/InnerShopPanel/" + i, null, "InnerLoadCsv", "UnityEngine.Purchasing.IAPButton").Value("productId", "gems_pack" + i);
		Engine.RegisterScene(shop
			.Add("Canvas/PopUp", null, "PopUpController")
			.Add("Canvas/PopMessage", null, "PopMessageController")
			.Add("Canvas/NormalPopMessage", "normalpopmessage", "NormalPopMessageController")
			.Add("EventSystem", null, "EventSystem", "SuitForS6")
			.Prefab("shopHeroItem", "UnityEngine.UI.Image", "UnityEngine.UI.Button", "ShopHeroItem")
			.Prefab("shopHeroItemFull", "ShopHeroItemFull")
			.Link("HeroPanel", "Canvas/HeroPanel")
			.Link("innerShopPanel", "Canvas/InnerShopPanel")
			.Link("freeGiftColum", "Canvas/HeroPanel/FreeGift")
			.Link("iapbutton", "Canvas/HeroPanel/FreeGift/BuyButton"));
		Engine.RegisterScene(new SceneSpec("GameDuBoScene")
			.Add("Main Camera", "MainCamera", "Camera", "HttpHandle")
			.Add("GlobalBtnAudio", "GlobalBtnAudio", "AudioSource")
			.Add("Canvas", null, "CanvasScaler", "SuitForScreen", "GamplingController")
				.Array("niudanCol", 5).Array("niudanHeroPicture", 6).Array("resultSprites", 7).Array("lockNumbers", 5)
			.With(LevelBar)
			.Add("Canvas/BuyThreeButton", null, "UnityEngine.Purchasing.IAPButton")
			.Add("Canvas/ItemController", null, "ItemController").Value("sceneType", "SceneType_NiuDan").Value("yuchengPanel", null).Value("itemSceneController", null).Value("chooseModelPanel", null)
			.Add("Canvas/DuboTurial", null, "DuboTurialController")
			.Add("Canvas/PopUp", null, "PopUpController")
			.Add("Canvas/PopMessage", null, "PopMessageController")
			.Add("Canvas/NormalPopMessage", "normalpopmessage", "NormalPopMessageController")
			.Add("EventSystem", null, "EventSystem", "SuitForS6")
			.Prefab("cardPrefab", "Card"));
	}
}
