/*
 * Covers the opening story, the map page and the map's popups. ToStory waits through the start
 * screen, taps play and waits into the story; OpenMap instead loads MapPage directly after a short
 * wait. The saved values passed to Game, such as UnlockMapLevel and CurrentLv, decide which map
 * nodes open and where the sign stands.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StoryMapTests
{
	const string ToStory = "wait 9\nclick Canvas/BtnPlay\nwait 6\n";

	static void OpenMap(Game game)
	{
		game.Run("wait 3");
		// Loading.Create jumps straight to MapPage, bypassing the story.
		Loading.Create("MapPage", 0);
		game.Run("wait 1.5");
	}

	[Fact]
	public void TheStoryTellsItsThreePagesThenGoesToTheMap()
	{
		using var game = new Game();
		var output = game.Run(ToStory);
		Assert.Contains("sound: Story/femalepreviously", output);
		Assert.StartsWith("My name is Ashley Collins", Game.Find<Text>("Canvas/TextInfo").text);

		var info = Game.Find<Text>("Canvas/TextInfo");
		var shown = new List<string>();
		// Eighty samples half a second apart cover 40 seconds; each new non-empty text is kept
		// once, which gives five texts in order.
		for (int i = 0; i < 80; i++)
		{
			output += game.Run("wait 0.5");
			if (info.text.Length > 0 && !shown.Contains(info.text)) shown.Add(info.text);
		}
		Assert.Equal(5, shown.Count);
		Assert.StartsWith("I am a little upset", shown[2]);
		Assert.StartsWith("What happened to me?", shown[4]);
		int page1 = output.IndexOf("sound: Story/ashley1"), page2 = output.IndexOf("sound: Story/ashley2");
		int page3 = output.IndexOf("sound: Story/ashley3"), end = output.IndexOf("sound: Story/ashley4");
		// Each page's sound comes before the next one, and the last comes before the map loads.
		Assert.True(page1 >= 0 && page1 < page2 && page2 < page3 && page3 < end && end < output.IndexOf("scene: MapPage"));
	}

	[Fact]
	public void SkipMovesPageByPageThenToTheMap()
	{
		using var game = new Game();
		game.Run(ToStory);
		// Each skip moves one page: the first to page 2 and its animation, the second to page 3,
		// the third to the map.
		var output = game.Run("click Canvas/BtnSkip\nwait 1.5");
		Assert.Contains("sound: Story/ashley2", output);
		Assert.Equal("animation", Game.Find<StoryPageManager>("StoryPage").page2.AnimationName);
		Assert.DoesNotContain("ashley3", output);

		output = game.Run("click Canvas/BtnSkip\nwait 1.5");
		Assert.Contains("sound: Story/ashley3", output);
		Assert.DoesNotContain("scene: MapPage", output);

		output = game.Run("click Canvas/BtnSkip\nwait 1.5");
		Assert.Contains("scene: MapPage", output);
	}

	[Fact]
	public void TappingAnOpenNodeWalksTheSignThereAndLoadsItsLevel()
	{
		using var game = new Game(new Dictionary<string, int> { ["UnlockMapLevel"] = 3 });
		game.Run(ToStory + "click Canvas/BtnSkip\nwait 1.5\nclick Canvas/BtnSkip\nwait 1.5\nclick Canvas/BtnSkip\nwait 3");
		var output = game.Run("click MapView/RoadLvs/L3\nwait 2");
		Assert.Contains("sound: UI/hd_fx_sys_itemplus", output);
		// The sign stands on L3's position and the current level is 3.
		Assert.Equal(GameObject.Find("MapView/RoadLvs/L3").transform.localPosition, GameObject.Find("MapView/Sign").transform.localPosition);
		Assert.Equal(3, UnlockManager.currentLv);
		Assert.Contains("scene: Level_Party", game.Run("wait 1"));
		// After Restart the current level is still 3, so it is read back from the save.
		game.Restart();
		game.Run("wait 0.2");
		Assert.Equal(3, UnlockManager.currentLv);
	}

	[Fact]
	public void NodesOpenUpToTheSavedProgressAndAJustUnlockedOneOpensWithAnAnimation()
	{
		using var game = new Game(new Dictionary<string, int> { ["UnlockMapLevel"] = 3, ["CurrentLv"] = 2 });
		// UnlockedMap of 3 marks level 3 as just unlocked, so L3 starts gray and then opens with
		// an animation.
		BasePageManager.sharedData["UnlockedMap"] = 3;
		game.Run("wait 3");
		Loading.Create("MapPage", 0);
		game.Run("wait 0.1");
		var view = Game.Find<MapPageViewController>("MapView");
		var nodes = new SpriteRenderer[5];
		for (int i = 0; i < 5; i++)
			nodes[i] = view.roadLvs.GetChild(i).GetComponent<SpriteRenderer>();
		// With CurrentLv 2, L1 shows unlocked, L2 current, and L3 to L5 gray, with L3 not yet
		// clickable.
		Assert.Equal(new[] { view.mapStatusUnlocked, view.mapStatusCurrent, view.mapStatusGray, view.mapStatusGray, view.mapStatusGray }, System.Array.ConvertAll(nodes, n => n.sprite));
		Assert.False(nodes[2].GetComponent<Collider2D>().enabled);

		// About 1.5 seconds later the shiny sound plays and L3 turns unlocked and clickable, while
		// L4 stays closed.
		var output = game.Run("wait 1.5");
		Assert.Contains("sound: UI/shiny", output);
		Assert.Equal(view.mapStatusUnlocked, nodes[2].sprite);
		Assert.True(nodes[2].GetComponent<Collider2D>().enabled);
		Assert.False(nodes[3].GetComponent<Collider2D>().enabled);
	}

	[Fact]
	public void TheSignWalksBackNodeByNodeAndAClosedNodeDoesNothing()
	{
		using var game = new Game(new Dictionary<string, int> { ["UnlockMapLevel"] = 3, ["CurrentLv"] = 3 });
		OpenMap(game);
		// L4 lies past UnlockMapLevel 3: no sound plays, the map stays, and nothing is loading.
		Assert.DoesNotContain("hd_fx_sys_itemplus", game.Run("click MapView/RoadLvs/L4\nwait 1"));
		Assert.True(GamePageManager.gamePageInstance is MapPageManager && !Loading.current);

		var sign = GameObject.Find("MapView/Sign").transform;
		var l1 = GameObject.Find("MapView/RoadLvs/L1").transform.localPosition;
		var l2 = GameObject.Find("MapView/RoadLvs/L2").transform.localPosition;
		game.Run("click MapView/RoadLvs/L1");
		bool passedL2 = false;
		// Over 120 frames the sign must land exactly on L2 before its x drops below L2's, so it
		// walks node by node from L3 to L1.
		for (int frame = 0; frame < 120; frame++)
		{
			Engine.Step();
			passedL2 |= sign.localPosition == l2;
			Assert.False(!passedL2 && sign.localPosition.x < l2.x);
		}
		Assert.True(passedL2);
		Assert.Equal(l1, sign.localPosition);
		Assert.Equal(1, UnlockManager.currentLv);
		Assert.Contains("scene: Level_Spa", game.Run("wait 1.5"));
	}

	[Fact]
	public void TheSoundToggleMutesAndUnmutesAndIsSaved()
	{
		using var game = new Game();
		OpenMap(game);
		// Each tap flips AudioListener.volume and writes audio=0 or audio=1 to the save file.
		game.Run("click Canvas/BtnSound");
		Assert.Equal(0, AudioListener.volume);
		Assert.Contains("audio=0", System.IO.File.ReadAllText(game.save + "/PlayerPrefs.txt"));
		game.Run("click Canvas/BtnSound");
		Assert.Equal(1, AudioListener.volume);
		Assert.Contains("audio=1", System.IO.File.ReadAllText(game.save + "/PlayerPrefs.txt"));
	}

	/// <summary>
	/// Three completions with no rating open the popup; a rating, four completions or none keep it
	/// shut, so zero does not count as a multiple of three.
	/// </summary>
	[Theory]
	[InlineData(3, 0, true)]
	[InlineData(3, 1, false)]
	[InlineData(4, 0, false)]
	[InlineData(0, 0, false)]
	public void TheRatePopupOpensAfterEveryThirdCompletedLevelUnlessRated(int completed, int rated, bool opens)
	{
		using var game = new Game(new Dictionary<string, int> { ["LvCompleteCount"] = completed, ["Rateused"] = rated });
		game.Run("wait 3");
		Loading.Create("MapPage", 0);
		Assert.Equal(opens, game.Run("wait 1.5").Contains("popup: RateUsPopUpAuto opened"));
	}
}
