/*
 * Plays the party level (level 3) with Game.Run scripts and checks the output and the level's view
 * afterwards. Party builds a game whose save reaches the given map level, enters level 3 and taps
 * away the storyboard, so every test starts with the tools ready. Level and View read the level
 * singleton afresh on each access. Each of the five steps is tested alone for its completion and
 * repeat behaviour. The first test plays them all in order, and the last sets every step flag
 * directly to watch the ending story.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PartyTests
{
	/// <summary>
	/// Each Tool1 drop clears one piece, and only the third one completes the first step.
	/// </summary>
	const string Rubbish = "drag Tool1 Rubbish1\nwait 2\ndrag Tool1 Rubbish2\nwait 2\ndrag Tool1 Rubbish3\nwait 2\n";
	/// <summary>
	/// Five of these taps are needed before the style choices appear; Times builds the repeats.
	/// </summary>
	const string Pump = "click PumpPopup/Container/Pump\n";
	// Water_2 sits in the middle and pours; each next one is tapped once to come to the middle, then again to pour.
	const string Pours = "click Water_2\nwait 2.5\nclick Water_3\nwait 2\nclick Water_3\nwait 2.5\nclick Water_4\nwait 2\nclick Water_4\nwait 2\n";
	/// <summary>
	/// Paint strokes are drags on this canvas to a number pair such as 2,1.
	/// </summary>
	const string Canvas = "FloorPaintPopup/Container/PaintCanvas";
	const string Sticker = "click FloorPaintPopup/Container/ScrollBar/Viewport/Content/StickerIcons/Sticker_1\n";
	/// <summary>
	/// Closing the second bar is what completes the flower step.
	/// </summary>
	const string CloseBar = "click Canvas/Left/SecondBar/BtnClose\nwait 2\n";

	/// <summary>
	/// Times("x", 3) gives "xxx", and n of zero gives an empty script.
	/// </summary>
	static string Times(string command, int n) => string.Concat(Enumerable.Repeat(command, n));
	static PartyDecoaManager Level => PartyDecoaManager.Instance;
	static PartyDecoaViewController View => PartyDecoaManager.Instance.viewController;

	// Into the party from the map; the storyboard tapped away and the tool bar in.
	static Game Party(int unlockedMap = 5)
	{
		// With unlockedMap below 4, completing the level raises the map to 4; the default of 5 is
		// already past it and stays 5.
		var game = new Game(new Dictionary<string, int> { ["UnlockMapLevel"] = unlockedMap, ["CurrentLv"] = 3 });
		// EnterLevel returns the output of the load, so the scene line is checked there.
		Assert.Contains("scene: Level_Party", game.EnterLevel(3));
		game.Run("click StoryBoardPopup/Container/Image\nwait 3");
		return game;
	}

	[Fact]
	public void TheWholePartyEndsInLevelCompleteWithMapLevelFourOpened()
	{
		// Party(3), so completion can be seen moving UnlockMapLevel to 4.
		using var game = Party(3);
		// After the flower bar closes, the script waits into the ending story and taps BtnSkip
		// before the present popup checks.
		var output = game.Run(Rubbish + "drag Tool2 SwimRing\nwait 2\n" + Times(Pump, 5) + "wait 2\nclick PumpPopup/Container/Styles/Style2\nwait 3\n"
			+ "drag Tool3 Desk\nwait 5\n" + Pours + "wait 2\n"
			+ "drag Tool4 Floor\nwait 3\nclick Item_1\ndrag " + Canvas + " 2,1\nclick Item_0\ndrag " + Canvas + " -2,-1\nclick BtnSticker\nwait 1.5\n" + Sticker
			+ "click BtnBgColor\nwait 1.5\nclick BgColor_2\nclick BtnDesk\nwait 1.5\nclick Mesh_2\nwait 1\nclick FloorPaintPopup/Container/BtnClose\nwait 2\n"
			+ "click BtnFlower\nwait 2.5\nclick Flower_3\nwait 1\n" + CloseBar + "wait 11\nclick Canvas/BtnSkip\nwait 3");
		// The pump sprite name leads with the chosen style: Style2 gives 2_5 here, and Style4
		// gives 4_5 in the pump test.
		Assert.Equal("Level_Party/Pump/2_5.png", View.m_SwimRing.Find("Image").GetComponent<SpriteRenderer>().sprite.name);
		// Color2 of the desk decoration equals the middle cup colour, index 7 of m_DrinkColors.
		Assert.Equal((Color)View.m_DrinkColors[7], View.m_DrinkDecorate.Find("Color2").GetComponent<SpriteRenderer>().color);
		Assert.Equal(new Color(0, 0, 1), View.bgColorSprite.color);
		Assert.Equal("Level_Party/DeskPaint/Mesh/2.png", View.m_DeskMesh.sprite.name);
		Assert.Equal("Level_Party/flowers/Style_5_3.png", View.m_Decorate1.GetChild(0).GetComponent<SpriteRenderer>().sprite.name);
		Assert.Contains("sound: Level_Party/drowning1", output);
		Assert.Contains("popup: PresentPopup opened", output);
		Assert.Equal(4, PlayerPrefs.GetInt("UnlockMapLevel"));
		Assert.Equal(1, PlayerPrefs.GetInt("LvCompleteCount"));
	}

	[Fact]
	public void OnlyTheThirdRubbishPieceCompletesTheFirstStepAndADropOnNothingTakesNothing()
	{
		using var game = Party();
		// The first drag ends at the point 0,-1, where nothing takes it; the two rubbish drops
		// after it still leave STEP_1 unset.
		game.Run("drag Tool1 0,-1\nwait 1\ndrag Tool1 Rubbish1\nwait 2\ndrag Tool1 Rubbish2\nwait 2");
		Assert.False(Level.STEP_1);
		Assert.NotNull(View.m_Rubbish3.Find("Image"));
		// The dragged icon is back under Tool1 and not left under its DragTarget.
		Assert.True(GameObject.Find("Canvas/Left/FirstBar/Tool1/Icon") && !GameObject.Find("Canvas/Left/FirstBar/Tool1/DragTarget/Icon"));
		Assert.Contains("sound: UI/magic", game.Run("drag Tool1 Rubbish3\nwait 2"));
		Assert.True(Level.STEP_1);
		// Clearing the third piece removes its Image child.
		Assert.Equal(0, View.m_Rubbish3.childCount);
	}

	[Fact]
	public void FivePumpsBringTheStylesAndTheChosenOneGoesOnTheRingCompletingTheStepOnce()
	{
		using var game = Party();
		// Four pumps are not enough to show the Styles panel.
		game.Run("drag Tool2 SwimRing\nwait 2\n" + Times(Pump, 4) + "wait 1");
		Assert.False(GameObject.Find("PumpPopup/Container/Styles"));
		Assert.Contains("sound: UI/magic", game.Run(Pump + "wait 2\nclick PumpPopup/Container/Styles/Style2\nwait 3"));
		Assert.True(Level.STEP_2);
		// A second ring with Style4 replaces the sprite, but the step's magic sound does not
		// repeat.
		var output = game.Run("drag Tool2 SwimRing\nwait 2\n" + Times(Pump, 5) + "wait 2\nclick PumpPopup/Container/Styles/Style4\nwait 3");
		Assert.Equal("Level_Party/Pump/4_5.png", View.m_SwimRing.Find("Image").GetComponent<SpriteRenderer>().sprite.name);
		Assert.DoesNotContain("UI/magic", output);
	}

	[Fact]
	public void ThreePoursFillTheCupAndGoOnTheDeskWhileAFourthIsIgnored()
	{
		using var game = Party();
		game.Run("drag Tool3 Desk\nwait 5");
		var cup = Game.Find<MakeDrinkPopup>("MakeDrinkPopup").WaterSprite;
		var output = game.Run(Pours);
		// Split yields one more piece than there are matches, so three drink_use sounds give four
		// pieces, and subtracting one gives 3.
		Assert.Equal(3, output.Split("sound: Level_Party/drink_use").Length - 1);
		Assert.DoesNotContain("drink_use", game.Run("click Water_4\nwait 3"));
		var colors = View.m_DrinkColors;
		// The cup keeps pour order: indices 3, 7 and 11 of m_DrinkColors. The desk decoration's
		// Color1 and Color3 then take indices 9 and 5.
		Assert.Equal(new Color[] { colors[3], colors[7], colors[11] }, cup.Select(w => w.color).ToArray());
		Assert.True(Level.STEP_3);
		Assert.Equal((Color)colors[9], View.m_DrinkDecorate.Find("Color1").GetComponent<SpriteRenderer>().color);
		Assert.Equal((Color)colors[5], View.m_DrinkDecorate.Find("Color3").GetComponent<SpriteRenderer>().color);
	}

	[Fact]
	public void FloorPaintTakesTwentyStickersClearsAndPaintsTheFloorOnClose()
	{
		using var game = Party();
		// Item_2 with the 2,1 stroke leaves blue at pixel (400, 250) of the canvas texture.
		game.Run("drag Tool4 Floor\nwait 3\nclick Item_2\ndrag " + Canvas + " 2,1");
		var popup = Game.Find<FloorPaintPopupController>("FloorPaintPopup");
		Assert.Equal(new Color(0, 0, 1), ((Texture2D)popup.paintCanvas.canvasMat.mainTexture).GetPixel(400, 250));

		// Twenty stickers fit without the error sound; a twenty-first plays UI/Error and is not
		// added.
		var output = game.Run("click BtnSticker\nwait 1.5\n" + Times(Sticker, 20) + "wait 0.5");
		Assert.Equal(20, popup.stickerContainer.childCount);
		Assert.DoesNotContain("UI/Error", output);
		Assert.Contains("sound: UI/Error", game.Run(Sticker + "wait 0.5"));
		Assert.Equal(20, popup.stickerContainer.childCount);

		// BtnClear removes stickers and paint, returns the background to the pink (248, 121, 167)
		// although BgColor_3 was chosen before it, and hides the desk mesh.
		game.Run("click BtnBgColor\nwait 1.5\nclick BgColor_3\nclick BtnDesk\nwait 1.5\nclick Mesh_1\nwait 1\nclick BtnClear\nwait 1");
		Assert.Equal(0, popup.stickerContainer.childCount);
		Assert.Equal(0, popup.paintCanvas.PaintedShare());
		Assert.Equal(new Color32(248, 121, 167, 255), (Color32)popup.bg.color);
		Assert.False(popup.m_Mesh.gameObject.activeInHierarchy);

		// Closing the popup carries its choices onto the party view: the background colour, an
		// 800-pixel-wide floor paint texture and the hidden mesh. It also sets STEP_4.
		game.Run("click BtnBgColor\nwait 1.5\nclick BgColor_3\nwait 1\nclick FloorPaintPopup/Container/BtnClose\nwait 2");
		Assert.Equal(new Color(0, 1, 0), View.bgColorSprite.color);
		Assert.Equal(800, View.bgPaintSprite.sprite.texture.width);
		Assert.False(View.m_DeskMesh.gameObject.activeInHierarchy);
		Assert.True(Level.STEP_4);
	}

	[Fact]
	public void AFlowerGoesOnTheWallAndClosingTheFlowerBarCompletesTheStepOnce()
	{
		using var game = Party();
		var flower = View.m_Decorate1.GetChild(0).GetComponent<SpriteRenderer>();
		// Flower_n gives the sprite Style_5_n, here Style_5_5.
		game.Run("click BtnFlower\nwait 2.5\nclick Flower_5\nwait 1");
		Assert.Equal("Level_Party/flowers/Style_5_5.png", flower.sprite.name);
		Assert.Contains("sound: UI/magic", game.Run(CloseBar));
		Assert.True(Level.STEP_5);
		// Reopening and closing the flower bar repeats no magic sound, and with the other steps
		// unset the story controller stays inactive.
		Assert.DoesNotContain("UI/magic", game.Run("click BtnFlower\nwait 2.5\n" + CloseBar + "wait 3"));
		Assert.False(Level.storyController.gameObject.activeInHierarchy);
	}

	[Fact]
	public void TheDrowningStoryPlaysItsDialogsToLevelCompleteAndLeavesAFurtherMapAsItIs()
	{
		using var game = Party();
		// Every flag is set by hand and the completion check is called directly, skipping play.
		Level.STEP_1 = Level.STEP_2 = Level.STEP_3 = Level.STEP_4 = Level.STEP_5 = true;
		Level.CheckLevelComplete(false);
		// Forty-five seconds with no input let the three drowning dialogs run to the present
		// popup.
		var output = game.Run("wait 45");
		int first = output.IndexOf("sound: Level_Party/drowning1"), second = output.IndexOf("sound: Level_Party/drowning2");
		int third = output.IndexOf("sound: Level_Party/drowning3"), present = output.IndexOf("popup: PresentPopup opened");
		Assert.True(first >= 0 && first < second && second < third && third < present);
		// The saved map level of 5 is already past level 3, so completion leaves it at 5.
		Assert.Equal(5, PlayerPrefs.GetInt("UnlockMapLevel"));
	}
}
