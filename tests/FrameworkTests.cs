/*
 * Checks start-up rules below the levels: saved progress has a floor of level 1 and survives a
 * restart on the same save, and the launch loading cover stays up until the home page is preloaded
 * and only then tells the module manager.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class FrameworkTests
{
	[Fact]
	public void ProgressIsAtLeastLevelOneAndKeptAcrossRuns()
	{
		// A saved map level of 0 reads back as 1.
		using var game = new Game(new Dictionary<string, int> { ["UnlockMapLevel"] = 0 });
		Assert.Equal(1, UnlockManager.instance.GetUnlockMapLevel());
		UnlockManager.instance.SetMapLevel(4);
		UnlockManager.currentLv = 4;
		UnlockManager.instance.SaveCurrentlv();
		UnlockManager.instance.SaveLvCompleteCount();

		game.Restart();
		// currentLv is set to 1 in memory after the restart; 0.2 s of running must bring back the
		// saved 4.
		UnlockManager.currentLv = 1;
		game.Run("wait 0.2");
		Assert.Equal(4, UnlockManager.instance.GetUnlockMapLevel());
		Assert.Equal(4, UnlockManager.currentLv);
		Assert.Equal(1, UnlockManager.instance.GetLvCompleteCount());
	}

	[Fact]
	public void LoadingCoversTheLoadUntilThePageIsPreloadedAndThenTellsThePage()
	{
		using var game = new Game();
		game.Run("wait 0.2");
		var cover = Loading.current.cover;
		int loaded = -1, preloaded = -1, removed = -1, told = -1;
		// Steps up to 600 frames, noting the first frame at which each event is seen; told stops
		// the loop.
		for (int frame = 0; frame < 600 && told < 0; frame++)
		{
			Engine.Step();
			if (loaded < 0 && HomePageManager.Instance)
			{
				loaded = frame;
				Assert.True(cover && cover.color.a == 1);
				Assert.True(Time.time >= 2);
			}
			if (preloaded < 0 && HomePageManager.Instance && HomePageManager.Instance.isPreloaded) preloaded = frame;
			if (removed < 0 && loaded >= 0 && !Loading.current) removed = frame;
			if (told < 0 && ModuleManager.Instance.currentModule == "comb1.0_home") told = frame;
		}
		// The order must be: page loaded, then preloaded, then the cover removed, then the module
		// switched.
		Assert.True(loaded >= 0 && loaded <= preloaded && preloaded < removed && removed <= told);
		Assert.False(cover);
	}
}
