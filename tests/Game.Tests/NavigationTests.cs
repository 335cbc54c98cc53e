/*
 * Checks scene navigation and two screen helpers. It covers the timed move from the title to
 * loading, each back button's target scene, TopSceneManager's web-view countdown, and how
 * CanvasScaler matches width or height by aspect.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class NavigationTests
{
	[Fact]
	public void TitleMovesToLoadingAfterSixTenthsOfASecond()
	{
		Harness.Start("GameTopScene");
		// The title is still shown at 0.5 s and has changed by 0.7 s, so the switch falls between
		// the two.
		Harness.Wait(0.5f);
		Assert.Equal("GameTopScene", Harness.ActiveScene);
		Harness.Wait(0.2f);
		Assert.Equal("GameLoadingScene", Harness.ActiveScene);
	}

	[Theory]
	[InlineData("GameTopInfoScene", "GameInfoLayer.backToTopLayer", "GameTopScene")]
	[InlineData("GameYinJiMaScene", "GameYinjimaLayer.backToTopScene", "GameTopScene")]
	[InlineData("GameChooseStoryScene", "GameChooseStoryLayer.BackToHome", "GameHomeScene")]
	[InlineData("GameShopScene", "GameShopLayer.BackToHome", "GameHomeScene")]
	[InlineData("GameStoryScene", "GameStoryLayer.BackToHome", "GameHomeScene")]
	public void BackButtonsLoadTheMappedScene(string scene, string button, string expected)
	{
		// The server is reset before each scene starts, so a scene that sends requests gets fresh
		// state.
		ServerFixture.Reset();
		Harness.Start(scene);
		Harness.Call(button);
		Harness.Wait(0.1f);
		Assert.Equal(expected, Harness.ActiveScene);
	}

	[Fact]
	public void TopSceneManagerCountsDownAndShowsTheWebView()
	{
		Harness.Start("GameTopInfoScene");
		var top = Harness.Find<TopSceneManager>();
		Harness.Wait(1f);
		// After 1 s the text shows 9, so the count starts at 10 and drops by one each second.
		Assert.Equal("Show web view in 9s", top.countDownText.text);
		// The web view is hidden by hand so the test can see it turned on by the countdown's end
		// and not earlier. It is still hidden at 9.5 s and shown at 10.5 s with "0s", and no
		// Invoke is left running.
		top.webview.SetActive(false);
		Harness.Wait(8.5f);
		Assert.False(top.webview.activeSelf);
		Harness.Wait(1f);
		Assert.Equal("Show web view in 0s", top.countDownText.text);
		Assert.True(top.webview.activeSelf);
		Assert.False(top.IsInvoking());
	}

	[Theory]
	[InlineData(1080, 2340, 0f)]
	[InlineData(1080, 1920, 1f)]
	public void SuitForScreenMatchesWidthOnNarrowScreens(int width, int height, float match)
	{
		// 1080×2340, taller than 1080×1920, gives 0 (match width), while 1080×1920 gives 1. The
		// size is put back afterwards for the other tests.
		Screen.width = width;
		Screen.height = height;
		Harness.Start("GameTopScene");
		Assert.Equal(match, Harness.Find<CanvasScaler>().matchWidthOrHeight);
		Screen.width = 1080;
		Screen.height = 1920;
	}
}
