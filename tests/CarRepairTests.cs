/*
 * Plays the car-repair level at map node 4 through command strings and checks the outcome of its
 * five repairs, the colour choice and the finish: saved progress, step flags, popups, sounds and
 * sprites. The constants are command fragments, each line being drag, click or wait and each
 * fragment ending in a newline, so they can be joined into whole repair sequences. Game.Run runs
 * such a string and returns only what the player printed meanwhile, which is why tests assert on
 * "scene:", "popup:" and "sound:" lines. Most tests start through InLevel, past the crash story.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class CarRepairTests
{
	/// <summary>
	/// Path prefixes that commands extend with a child name: the first tool bar, the car view and
	/// the colour icons inside the second bar's scroll view.
	/// </summary>
	const string Bar = "Canvas/Left/FirstBar/", Car = "CarView/Container/", Colours = "Canvas/Left/SecondBar/ScrollBar/Viewport/Content/ColourIcons/";
	/// <summary>
	/// Containers of the tyre, light and wire popups, which open when the matching tool is dropped
	/// on the car.
	/// </summary>
	const string T = "ChangeTyrePopup/Container/", L = "RepairLightPopup/Container/", W = "CarWirePopup/Container/Wires/";
	/// <summary>
	/// Taps the storyboard image and then the skip button, with a 3 s wait after each so the next
	/// command meets the settled scene.
	/// </summary>
	const string Skip = "click StoryBoardPopup/Container/Image\nwait 3\nclick Canvas/BtnSkip\nwait 3\n";
	/// <summary>
	/// Drops the dirt tool at two world points, written as x,y instead of an object path; the third
	/// test shows a drop at -2,-3 cleans nothing.
	/// </summary>
	const string Dirt = "drag " + Bar + "Dirt 2.4,-1.2\ndrag " + Bar + "Dirt 2.4,-0.2\nwait 1\n";
	/// <summary>
	/// Opens the tyre popup, unscrews the old hub, presses the jack, fits the new tyre on the wheel
	/// and screws its hub; each wait lets an animation end before the next drag.
	/// </summary>
	const string Tyre = "drag " + Bar + "Tyre " + Car + "TyreOld\nwait 3\ndrag " + T + "ScrewTool " + T + "CarBody/TyreOld/Hub\nwait 10\n"
		+ "click " + T + "JackOut/btn\nwait 6\ndrag " + T + "TyreNew " + T + "CarBody/Wheel\nwait 2\ndrag " + T + "ScrewTool " + T + "CarBody/TyreNew/Hub\nwait 14\n";
	/// <summary>
	/// Puts the broken part in the socket, places step 2, taps both wires and then both wire
	/// buttons.
	/// </summary>
	const string Light = "drag " + Bar + "Light " + Car + "CarLight\nwait 3\ndrag " + L + "Broken " + L + "Socket\nwait 2\ndrag " + L + "Step2 " + L + "Step2Slot\nwait 2\n"
		+ "click " + L + "LeftWire\nclick " + L + "RightWire\nwait 1\nclick " + L + "LeftWireBtn\nclick " + L + "RightWireBtn\nwait 4\n";
	/// <summary>
	/// Only opens the wire popup; the wire drags come from Wires.
	/// </summary>
	const string WireTool = "drag " + Bar + "Wire " + Car + "CarCover\nwait 3\n";
	/// <summary>
	/// Drags wires from through to, both ends included, each onto its own hole, then waits 3 s:
	/// Wires(1, 6) gives six drags, "…Wires/1 …Wires/Hole1" to "…Wires/6 …Wires/Hole6", and
	/// Wires(6, 6) gives one.
	/// </summary>
	static string Wires(int from, int to) => string.Concat(Enumerable.Range(from, to - from + 1).Select(i => $"drag {W}{i} {W}Hole{i}\n")) + "wait 3\n";
	/// <summary>
	/// Drops the stain tool on car stain i, then waits 2.5 s.
	/// </summary>
	static string Stain(int i) => $"drag {Bar}Stain {Car}Stain{i}\nwait 2.5\n";
	/// <summary>
	/// static readonly rather than const because Wires and Stain are method calls.
	/// </summary>
	static readonly string Repairs = Dirt + Tyre + Light + WireTool + Wires(1, 6) + Stain(1) + Stain(2) + Stain(3);

	/// <summary>
	/// Saves map level 4 as unlocked and current, enters node 4 from the map and skips the story;
	/// output gathers everything printed on the way.
	/// </summary>
	static Game InLevel(out string output)
	{
		var game = new Game(new Dictionary<string, int> { ["UnlockMapLevel"] = 4, ["CurrentLv"] = 4 });
		output = game.EnterLevel(4);
		output += game.Run(Skip);
		return game;
	}

	/// <summary>
	/// In Unity GameObject.Find skips inactive objects, so a hidden object counts as not active
	/// here.
	/// </summary>
	static bool Active(string path) => GameObject.Find(path) != null;

	[Fact]
	public void TheFiveRepairsAColourAndFinishCompleteTheLevel()
	{
		// Disposing the game at the end of the test asserts that nothing was logged as an error
		// and deletes the save folder.
		using var game = InLevel(out var output);
		Assert.Contains("scene: Level_CarRepair", output);
		// After the repairs, colour 2 is picked and Finish pressed; the 12 s wait covers the
		// ending up to the present popup.
		output = game.Run(Repairs + "wait 1\nclick " + Colours + "Colour_2\nwait 1\nclick " + Colours + "Finish\nwait 12");

		Assert.Contains("popup: PresentPopup opened", output);
		// Finishing node 4 unlocks node 5 in both the unlock manager and the shared data, and
		// counts one completed level.
		Assert.Equal(5, UnlockManager.instance.GetUnlockMapLevel());
		Assert.Equal(5, BasePageManager.sharedData["UnlockedMap"]);
		Assert.Equal(1, UnlockManager.instance.GetLvCompleteCount());
		// The finished car shows the sprite whose name ends in the chosen colour's number, 2.
		Assert.Equal("Level_CarRepair/color/Colour_1_2.png", Game.Find<SpriteRenderer>("Story/Container/CarAnim/Car").sprite.name);
	}

	[Fact]
	public void WithoutSkipTheCrashStoryTellsItsThreeDialogsThenTheRepairStarts()
	{
		// Without Skip the story plays: 10 s in, the crash animation runs and the tool bar is not
		// yet active.
		using var game = new Game(new Dictionary<string, int> { ["UnlockMapLevel"] = 4, ["CurrentLv"] = 4 });
		var output = game.EnterLevel(4) + game.Run("wait 10");
		Assert.Equal("carcrash", Game.Find<Spine.Unity.SkeletonAnimation>("Story/Container/CarAnim").AnimationName);
		Assert.False(Active(Bar));

		// At 24 s the first repair dialog image is showing.
		output += game.Run("wait 14");
		Assert.EndsWith("dialog/carrepair_1.png", Game.Find<UnityEngine.UI.Image>("DialogManager/Dialog").sprite.name);
		output += game.Run("wait 17");
		// Each sound line's index in the output; a sound never printed gives -1.
		var order = new[] { "carCrash", "carrepair_1", "carrepair_2", "carrepair_3", "bgm" }.Select(s => output.IndexOf("sound: Level_CarRepair/" + s)).ToArray();
		// The indices must be ascending with the first one non-negative, so all five sounds were
		// printed, in this order.
		Assert.True(order[0] >= 0 && order.SequenceEqual(order.OrderBy(i => i)));
		// At 41 s the story is gone and the stain tool is on the bar.
		Assert.False(Active("Story"));
		Assert.True(Active(Bar + "Stain"));
	}

	[Fact]
	public void AToolDroppedWhereNothingTakesItGoesBackAndChangesNothing()
	{
		using var game = InLevel(out _);
		// Tyre and stain dropped at (-2, 2.5) and dirt at (-2, -3), where nothing takes them.
		var output = game.Run($"drag {Bar}Tyre -2,2.5\ndrag {Bar}Stain -2,2.5\ndrag {Bar}Dirt -2,-3\nwait 1");
		var page = CarRepairManager.Instance;
		Assert.DoesNotContain("popup:", output);
		Assert.False(page.STEP_1 || page.STEP_2 || page.STEP_5);
		Assert.Equal(0, page.viewController.cardirty.CleanedShare());
		Assert.True(Active(Car + "Stain1") && Active(Car + "Stain2") && Active(Car + "Stain3"));
		// Comparing tuples checks in one assertion that each dragged object is back under its bar
		// item at local zero.
		foreach (var name in new[] { "Tyre", "Stain", "Dirt" })
		{
			var drag = Game.Find<UGUIDrag>(Bar + name);
			Assert.Equal((drag.transform, Vector3.zero), (drag.dragTarget.parent, drag.dragTarget.localPosition));
		}
		// The tyre tool still works after the failed drop.
		Assert.Contains("popup: ChangeTyrePopup opened", game.Run($"drag {Bar}Tyre {Car}TyreOld\nwait 3"));
		Assert.DoesNotContain(AudioManager.Instance.gameObject.GetComponents<AudioSource>(), s => s.isPlaying && s.clip.name == "metal2");
	}

	[Fact]
	public void TheStainsAndTheWiresCompleteOnlyWithTheLastOneAndTheColoursWaitForAllFiveRepairs()
	{
		using var game = InLevel(out _);
		var page = CarRepairManager.Instance;
		// Two of three stains leave step 5 unset; only the third sets it.
		game.Run(Stain(1) + Stain(2));
		Assert.False(page.STEP_5);
		game.Run(Stain(3));
		Assert.True(page.STEP_5);

		// Five of six wires keep the popup open and step 4 unset.
		game.Run(WireTool + Wires(1, 5));
		Assert.True(Active("CarWirePopup"));
		Assert.False(page.STEP_4);
		game.Run(Wires(6, 6));
		Assert.False(Active("CarWirePopup"));
		Assert.True(page.STEP_4);
		// The sixth wire closes the popup and disables the car cover, but with only two repairs
		// done the colour bar stays hidden.
		Assert.False(page.viewController.carcover.enabled);
		Assert.False(page.uiController.secondBar.gameObject.activeInHierarchy);
	}

	[Fact]
	public void TheChecklistShowsTheRepairsDoneAndARepeatedRepairCountsOnce()
	{
		using var game = InLevel(out _);
		// The light repair is run twice; the second run still closes its popup but must not replay
		// the all-done voice or the magic effect.
		var first = game.Run(Light);
		var again = game.Run(Light);
		Assert.Contains("male_all_done", first);
		Assert.Contains("popup: RepairLightPopup closed", again);
		Assert.DoesNotContain("male_all_done", again);
		Assert.DoesNotContain("UI/magic", again);

		game.Run("click Canvas/Right/BtnProgress\nwait 1");
		// The progress checklist ticks only its third entry, the light, even after the repeat.
		Assert.Equal(new[] { false, false, true, false, false }, Game.Find<CheckListPopup>("RepairCheckListPopup").ticks.Select(t => t.activeInHierarchy));
	}

	[Fact]
	public void FinishWithoutAColourKeepsTheOriginalCar()
	{
		using var game = InLevel(out _);
		// All repairs and Finish with no colour chosen: the original car shows and the car sprite
		// stays null.
		game.Run(Repairs + "wait 1");
		var output = game.Run("click " + Colours + "Finish\nwait 12");
		Assert.Contains("popup: PresentPopup opened", output);
		Assert.True(Active("Story/Container/CarAnim/OriginalCar"));
		Assert.Null(Game.Find<SpriteRenderer>("Story/Container/CarAnim/Car").sprite);
	}
}
