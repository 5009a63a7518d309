/*
 * Launches the game and exercises the home page: start-up state, the play button, the logo's
 * cooldown after a tap, the reset confirmation, the rate-us and privacy links, quitting on Escape,
 * and a block layer that swallows taps. HomeReady waits until the page can take taps.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class LaunchHomeTests
{
	// The home page is ready: the launch loading is gone and the play button has grown in.
	const string HomeReady = "wait 9\n";

	[Fact]
	public void LaunchSetsUpTheGameThenBringsUpTheHomePage()
	{
		// A saved audio value of 0 mutes the listener, while the music volume stays 0.8.
		using var game = new Game(new Dictionary<string, int> { ["audio"] = 0 });
		game.Run("wait 0.2");
		Assert.Equal("comb1.0_studio", ModuleManager.Instance.currentModule);
		Assert.Equal("com.example.ashley.fullversion", UnlockManager.full_version);
		Assert.Equal(0, AudioListener.volume);
		Assert.Equal(0.8f, AudioManager.Instance.bgMusicVolume);
		Assert.True(Loading.current);

		// After 3 s more the home scene is loaded, the loading is gone and the home module is
		// current.
		var output = game.Run("wait 3");
		Assert.Contains("scene: HomePage", output);
		Assert.False(Loading.current);
		Assert.Equal("comb1.0_home", ModuleManager.Instance.currentModule);
	}

	[Fact]
	public void PlayGoesToTheStoryPage()
	{
		using var game = new Game();
		game.Run(HomeReady);
		var home = HomePageManager.Instance;
		Assert.Equal("HomePage/play2.png", home.btnPlay.texture.name);
		Assert.Equal("HomePage/startpage.jpg", home.bg.sprite.name);
		Assert.Equal("appear", home.logoAnimator.state);
		Assert.Equal(Vector3.one, home.btnPlay.transform.localScale);
		var output = game.Run("click Canvas/BtnPlay\nwait 2");
		Assert.Contains("sound: Home/femaleplaybutton", output);
		Assert.Contains("scene: StoryPage", output);
	}

	[Fact]
	public void TappingTheLogoKicksItAndIgnoresTapsForASecondAndAHalf()
	{
		using var game = new Game();
		game.Run(HomeReady);
		var output = game.Run("click Canvas/Logo");
		Assert.Contains("sound: Home/logohit", output);
		Assert.Equal("kick", HomePageManager.Instance.logoAnimator.state);

		// The state is reset by hand so the next checks can tell whether a tap kicked again: 1 s
		// after the first tap nothing happens, 1.5 s after it the kick returns.
		HomePageManager.Instance.logoAnimator.Play("appear");
		output = game.Run("wait 1\nclick Canvas/Logo");
		Assert.DoesNotContain("logohit", output);
		Assert.Equal("appear", HomePageManager.Instance.logoAnimator.state);

		output = game.Run("wait 0.5\nclick Canvas/Logo");
		Assert.Contains("sound: Home/logohit", output);
		Assert.Equal("kick", HomePageManager.Instance.logoAnimator.state);
	}

	[Theory]
	[InlineData("BtnYes", 1)]
	[InlineData("BtnNo", 3)]
	public void ResetAsksAndOnlyYesResetsTheMapProgress(string answer, int mapLevel)
	{
		// The save starts at level 3; Yes brings both the map level and the current level to 1, No
		// leaves 3.
		using var game = new Game(new Dictionary<string, int> { ["UnlockMapLevel"] = 3, ["CurrentLv"] = 3 });
		var output = game.Run(HomeReady + "click Canvas/BtnReset\nwait 1");
		Assert.Contains("popup: ConfirmPopUp opened", output);
		Assert.Equal("Reset all progress?", ConfirmPopUpController.instance.txtInfo.text);

		output = game.Run("click ConfirmPopUp/Container/" + answer + "\nwait 1");
		Assert.Contains("popup: ConfirmPopUp closed", output);
		Assert.Equal(mapLevel, UnlockManager.instance.GetUnlockMapLevel());
		Assert.Equal(mapLevel, UnlockManager.currentLv);
	}

	[Fact]
	public void RateUsAndPrivacyOpenThePopupAndThePage()
	{
		using var game = new Game();
		// The rate button prints an open-url line and records that rating was used.
		var output = game.Run(HomeReady + "click Canvas/BtnRateUs\nwait 1\nclick RateUsPopUpAuto/Container/BtnRate\nwait 1");
		Assert.Contains("popup: RateUsPopUpAuto opened", output);
		Assert.Contains("open url: https://www.example.com/rate.html", output);
		Assert.True(UnlockManager.instance.GetRateused());

		game.Run("click Canvas/BtnPrivacy");
		Assert.Contains(HomePageManager.Instance.privacyUrl, Engine.openedUrls);
	}

	[Fact]
	public void EscapeAsksOnceAndYesQuits()
	{
		using var game = new Game();
		// The second Escape, pressed while the confirm popup is open, must not open another one.
		var output = game.Run(HomeReady + "key Escape\nwait 1\nkey Escape\nwait 1");
		Assert.Single(System.Text.RegularExpressions.Regex.Matches(output, "popup: ConfirmPopUp opened"));
		Assert.Equal("Are you sure you want to quit this game?", ConfirmPopUpController.instance.txtInfo.text);

		output = game.Run("click ConfirmPopUp/Container/BtnYes\nwait 1\nwait 1");
		Assert.True(Engine.hasQuit);
		// Quitting prints quit last; "\r" is removed so the check does not depend on the
		// platform's line ending.
		Assert.EndsWith("quit\n", output.Replace("\r", ""));
	}

	[Fact]
	public void ABlockLayerTakesTheTap()
	{
		using var game = new Game();
		game.Run(HomeReady);
		BlockLayer.Show("BlockLayer2");
		// With the block layer shown, a tap on rate-us opens nothing; after Remove and 0.1 s the
		// same tap opens the popup.
		Assert.DoesNotContain("popup:", game.Run("click Canvas/BtnRateUs\nwait 1"));
		BlockLayer.Remove();
		Assert.Contains("popup: RateUsPopUpAuto opened", game.Run("wait 0.1\nclick Canvas/BtnRateUs\nwait 1"));
	}
}
