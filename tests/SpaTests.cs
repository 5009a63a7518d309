/*
 * Plays the spa level (level 1) through Game.Run drag scripts and checks the view under
 * SpaView/Ashley, the step flags and the output. Drag builds one tool drag with a hold time, onto
 * a named spot or a bare number pair. Rub chains two such drags across the hands or the lips.
 * Enter loads level 1 with the given map progress. The shower test skips scripts and drives the
 * pointer frame by frame through Engine.
 */
using System.Collections.Generic;
using MILELOR;
using UnityEngine;
using Xunit;

public class SpaTests
{
	const string Bar = "Canvas/Left/FirstBar/", Ashley = "SpaView/Ashley/";

	/// <summary>
	/// A target with a comma is a point and is used as is, as with "-2,-2"; any other target is
	/// taken under Ashley, so "TearL" becomes SpaView/Ashley/TearL. The hold defaults to 0.5.
	/// </summary>
	static string Drag(string tool, string target, string hold = "0.5") =>
		"drag " + Bar + tool + " " + (target.Contains(",") ? target : Ashley + target) + " " + hold + "\n";

	// A tool rubbed across the hands or the lips at height y: one drag to each end.
	static string Rub(string tool, string y) => Drag(tool, "0.3," + y) + Drag(tool, "1.05," + y);

	static Game Enter(int reached = 5)
	{
		// The full run calls Enter(1), so completing level 1 moves the map from 1 to 2.
		var game = new Game(new Dictionary<string, int> { ["UnlockMapLevel"] = reached, ["CurrentLv"] = 1 });
		Assert.Contains("scene: Level_Spa", game.EnterLevel(1));
		return game;
	}

	static SpaPageManager Page => SpaPageManager.Instance;
	static SpaPageViewController View => SpaPageManager.Instance.viewController;

	[Fact]
	public void TheSpaCaresForAshleyFromHairToLipsAndCompletesTheLevel()
	{
		using var game = Enter(1);
		// Brush, tissues, towels, eye drops, cream then Tool6, shower and powder run in that
		// order, with waits so each effect ends before the next drag.
		var output = game.Run(Drag("Brush", "HairDirty", "3.5") + Drag("Tissue", "TearL", "2") + Drag("Tissue", "TearR", "2")
			+ Drag("Towel", "WaterL", "2") + Drag("Towel", "WaterR", "2") + Drag("EyeDrops", "EyeL") + "wait 3\n" + Drag("EyeDrops", "EyeR") + "wait 3\n"
			+ Rub("Cream", "0.89") + "wait 1\n" + Rub("Tool6", "0.89") + "wait 1\n" + Drag("Shower", "0,0", "1") + "wait 1\n"
			+ Drag("Powder", "BloodL") + "wait 4.5\n" + Drag("Powder", "BloodR") + "wait 4.5");
		Assert.Contains("sound: Level_Spa/just_go_to_bed", output);
		Assert.True(View.m_Ashely.Find("root/body/face/hair/hair3").gameObject.activeInHierarchy);
		Assert.False(View.m_Ashely.Find("root/body/face/zafa1").gameObject.activeInHierarchy);
		Assert.Equal(0, View.faceDiry.color.a);
		foreach (var spot in new[] { "TearL", "TearR", "WaterL", "WaterR", "EyeL", "EyeR", "BloodL", "BloodR" })
			Assert.Null(GameObject.Find(Ashley + spot));
		// Every step but STEP_4 is done and no present popup appears yet; the Wipe rub at height
		// 1.15 completes the level.
		Assert.True(Page.STEP_1 && Page.STEP_2 && Page.STEP_3 && Page.STEP_5 && !Page.STEP_4);
		Assert.DoesNotContain("PresentPopup", output);

		output = game.Run(Rub("Wipe", "1.15") + "wait 4");
		Assert.False(View.makeupDirty);
		Assert.Contains("popup: PresentPopup opened", output);
		Assert.Equal(1, UnlockManager.instance.GetLvCompleteCount());
		Assert.Equal(2, UnlockManager.instance.GetUnlockMapLevel());
		Assert.Contains("scene: MapPage", game.Run("click PresentPopup/Container/BtnMap\nwait 3"));
	}

	[Fact]
	public void EachHairStyleTakesNinetyHoverFramesAndTheBrushCompletesOnlyOnce()
	{
		using var game = Enter();
		var hair = View.m_Ashely.Find("root/body/face/hair");
		game.Run(Drag("Brush", "HairDirty", "1"));
		Assert.True(hair.Find("hair1").gameObject.activeInHierarchy);
		// After one second of brushing, the dirty hair overlay is only partly faded, to between
		// 0.1 and 0.5 alpha.
		Assert.InRange(Game.Find<SpriteRenderer>(Ashley + "HairDirty").color.a, 0.1f, 0.5f);

		game.Run(Drag("Brush", "HairDirty"));
		Assert.True(hair.Find("hair2").gameObject.activeInHierarchy && !hair.Find("hair1").gameObject.activeInHierarchy);
		Assert.False(Page.STEP_1);

		// A 2 second hold reaches hair3 and sets STEP_1, and further brushing then plays no sound
		// at all.
		var output = game.Run(Drag("Brush", "HairDirty", "2") + "wait 1");
		Assert.True(hair.Find("hair3").gameObject.activeInHierarchy && Page.STEP_1);
		Assert.Contains("sound: Level_Spa/just_go_to_bed", output);
		Assert.DoesNotContain("sound:", game.Run(Drag("Brush", "HairDirty", "2") + "wait 1"));
	}

	[Fact]
	public void BothTearsMustBeWipedAndStepTwoCompletesOnlyOnce()
	{
		using var game = Enter();
		// One wiped tear plays only the shiny sound; the magic sound and STEP_2 come with the
		// second.
		var output = game.Run(Drag("Tissue", "TearL", "2") + "wait 1");
		Assert.Contains("sound: UI/shiny", output);
		Assert.DoesNotContain("UI/magic", output);
		Assert.False(Page.STEP_2);

		Assert.Contains("sound: UI/magic", game.Run(Drag("Tissue", "TearR", "2") + "wait 1"));
		Assert.True(Page.STEP_2);

		// The eye drop object exists while the first drop plays and is gone after the second,
		// along with EyeR, and no magic sound is played.
		output = game.Run(Drag("EyeDrops", "EyeL"));
		Assert.NotNull(GameObject.Find("SpaView/EyeDrop"));
		output += game.Run("wait 3\n" + Drag("EyeDrops", "EyeR") + "wait 3");
		Assert.Null(GameObject.Find(Ashley + "EyeR"));
		Assert.Null(GameObject.Find("SpaView/EyeDrop"));
		Assert.DoesNotContain("UI/magic", output);
	}

	[Fact]
	public void AToolDroppedWhereNothingTakesItGoesBackAndChangesNothing()
	{
		using var game = Enter();
		// Four tools are dropped at -2,-2, away from every spot.
		var output = game.Run(Drag("Tissue", "-2,-2", "1") + Drag("Powder", "-2,-2") + Drag("Wipe", "-2,-2") + Drag("Cream", "-2,-2") + "wait 1");
		Assert.DoesNotContain("sound: UI/shiny", output);
		Assert.Equal(1, Game.Find<SpriteRenderer>(Ashley + "TearL").color.a);
		Assert.NotNull(GameObject.Find(Ashley + "BloodL"));
		// Neither the makeup cleaning nor the foam painting has begun, and Tool6 has not yet
		// entered the bar.
		Assert.Equal(0, View.makeupDirty.CleanedShare());
		Assert.Equal(0, View.foamTool.painterCanvas.PaintedShare());
		Assert.Null(GameObject.Find(Bar + "Tool6"));
		// The dragged icon is reparented to the Tissue tool at local zero.
		var icon = Game.Find<UGUIDrag>(Bar + "Tissue").dragTarget;
		Assert.Same(Game.Find<UGUIDrag>(Bar + "Tissue").transform, icon.parent);
		Assert.Equal(Vector3.zero, icon.localPosition);
		Assert.False(Page.STEP_2 || Page.STEP_4 || Page.STEP_5);
	}

	[Fact]
	public void TheCreamFoamBringsTool6WhoseCleaningCompletesStepFiveAndClearsTheFoam()
	{
		using var game = Enter();
		// One cream rub swaps Cream for Tool6 in the bar, shows the hand tip and paints at least
		// 60 percent foam, yet STEP_5 waits for Tool6.
		game.Run(Rub("Cream", "0.89") + "wait 0.5");
		Assert.Null(GameObject.Find(Bar + "Cream"));
		Assert.NotNull(GameObject.Find(Bar + "Tool6"));
		Assert.True(Page.uiController.handTip.gameObject.activeInHierarchy);
		Assert.True(View.foamTool.painterCanvas.PaintedShare() >= 0.6f);
		Assert.False(Page.STEP_5);

		// Cleaning with Tool6 completes STEP_5 and leaves the foam canvas empty.
		Assert.Contains("sound: UI/magic", game.Run(Rub("Tool6", "0.89") + "wait 1"));
		Assert.True(Page.STEP_5);
		Assert.Equal(0, View.foamTool.painterCanvas.PaintedShare());
	}

	[Fact]
	public void TheShowerRopeFollowsTheHeadWhileDraggedAndHidesWhenItIsBack()
	{
		using var game = Enter();
		var shower = Game.Find<UGUIDrag>(Bar + "Shower");
		// A press on the tool and one Engine.Step start the drag; the next pressed position moves
		// it to world (1, 0.5).
		Engine.SetPointer(Camera.main.WorldToScreenPoint(shower.transform.position), true);
		Engine.Step();
		Engine.SetPointer(Camera.main.WorldToScreenPoint(new Vector3(1, 0.5f)), true);
		Engine.Step();
		var start = View.m_Rope.Find("Start").position;
		Assert.True(View.m_RopeLineRander.enabled);
		Assert.True(shower.dragTarget.GetComponentInChildren<ParticleSystem>().isPlaying);
		// The rope start sits at (1.24, -0.2), an offset of (0.24, -0.7) from the pointer,
		// compared to three decimals.
		Assert.Equal(1.24f, start.x, 3);
		Assert.Equal(-0.2f, start.y, 3);

		// A release and half a second of waiting turn both the rope and the particles off.
		Engine.SetPointer(Camera.main.WorldToScreenPoint(new Vector3(1, 0.5f)), false);
		game.Run("wait 0.5");
		Assert.False(View.m_RopeLineRander.enabled);
		Assert.False(shower.dragTarget.GetComponentInChildren<ParticleSystem>().isPlaying);
	}
}
