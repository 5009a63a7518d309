/*
 * Plays the facial-care level at map node 5 through command strings and checks its five steps:
 * foam and wipe, plucking three eyebrows onto a plate, pressing three beans in a popup, choosing a
 * mask and tearing it off, and rubbing in three cream dabs. Each test enters from a save at map
 * level 5, with no story skip, then asserts on step flags, active objects and printed sound and
 * popup lines. The helpers build commands the same way as in the car-repair tests, with world
 * points written as x,y.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class FacialCareTests
{
	/// <summary>
	/// Bar holds the tools Tool1 to Tool6, Face the character's face, and Icons the mask choices in
	/// the second bar.
	/// </summary>
	const string Bar = "Canvas/Left/FirstBar/", Face = "View/Container/Bella/Face", Icons = "Canvas/Left/SecondBar/ScrollBar/Viewport/Content/MaskIcons/";
	// The plate slides in to world (3.2, 1.5); the tweezers' way there crosses the eyebrows.
	const string Foam = "drag " + Bar + "Tool1 " + Face + "\nwait 1\n", Wipe = "drag " + Bar + "Tool6 " + Face + "\nwait 1\n";
	/// <summary>
	/// Drags the tweezers to the plate's point, so three Plucks complete the eyebrow step.
	/// </summary>
	const string Pluck = "drag " + Bar + "Tool2 3.2,1.5\nwait 2.5\n";
	/// <summary>
	/// Drops the cream tool on the three spots; Rub then works on Cream1 to Cream3 under the face.
	/// </summary>
	const string Dabs = "drag " + Bar + "Tool5 " + Face + "/Spot1\ndrag " + Bar + "Tool5 " + Face + "/Spot2\ndrag " + Bar + "Tool5 " + Face + "/Spot3\nwait 1\n";

	/// <summary>
	/// Drops the bean tool on bean i, pinches the bean in the popup that opens, and waits 1.5 s for
	/// it to close.
	/// </summary>
	static string Bean(int i) => $"drag {Bar}Tool3 {Face}/Bean{i}\nwait 1\npinch BeanPopup/Container/Content/Bean\nwait 1.5\n";
	/// <summary>
	/// Drops the mask tool on the face, picks mask i and confirms; the mask then shows as
	/// MaskRoot/mask_i.
	/// </summary>
	static string ChooseMask(int i) => $"drag {Bar}Tool4 {Face}\nwait 2.5\nclick {Icons}Mask{i}\nclick {Icons}BtnConfirm\nwait 2\n";
	/// <summary>
	/// Drags the worn mask to a target; "3.2,1.5" is the plate.
	/// </summary>
	static string DropMask(int i, string to) => $"drag {Face}/MaskRoot/mask_{i} {to}\nwait 2\n";
	// Each rub is 0.3 s of moving on the dab; a dab is rubbed in after 3 s.
	static string Rub(int cream, int times) => string.Concat(Enumerable.Repeat($"drag {Face}/Cream{cream} 0.68,0 0\n", times));

	static FacialCarePageManager Page => FacialCarePageManager.Instance;
	/// <summary>
	/// Relies on UnityEngine.Object's conversion to bool, which is false for null.
	/// </summary>
	static bool Active(string path) => GameObject.Find(path);

	static Game Enter()
	{
		var game = new Game(new Dictionary<string, int> { ["UnlockMapLevel"] = 5, ["CurrentLv"] = 5 });
		Assert.Contains("scene: Level_FacialCare", game.EnterLevel(5));
		return game;
	}

	[Fact]
	public void FoamEyebrowsBeansMaskAndCreamCompleteTheLevel()
	{
		using var game = Enter();
		// Every step in order ends with all five flags set, the magic sound, the present popup and
		// one completed level.
		var output = game.Run(Foam + Wipe + Pluck + Pluck + Pluck + Bean(1) + Bean(2) + Bean(3) + ChooseMask(1) + DropMask(1, "3.2,1.5")
			+ Dabs + Rub(1, 11) + Rub(2, 11) + Rub(3, 11) + "wait 3");
		Assert.True(Page.STEP_1 && Page.STEP_2 && Page.STEP_3 && Page.STEP_4 && Page.STEP_5);
		Assert.Contains("sound: UI/MagicWand", output);
		Assert.Contains("popup: PresentPopup opened", output);
		Assert.Equal(1, UnlockManager.instance.GetLvCompleteCount());
		Assert.True(Active(Face + "/WithFace"));
	}

	[Fact]
	public void FoamDroppedOffTheFaceDoesNothingAndTheWipeCompletesTheStepOnce()
	{
		using var game = Enter();
		// Foam dropped at (2, -3), off the face: Tool1 stays and the wipe tool is not yet shown.
		game.Run("drag " + Bar + "Tool1 2,-3\nwait 1");
		Assert.True(Active(Bar + "Tool1"));
		Assert.False(Active(Bar + "Tool6"));

		// Foam on the face uses up Tool1, but step 1 waits for the wipe.
		game.Run(Foam);
		Assert.False(Page.STEP_1);
		Assert.False(Active(Bar + "Tool1"));
		Assert.Contains("sound: Common/perfect", game.Run(Wipe));
		Assert.True(Page.STEP_1);
		// A second wipe must not replay the magic sound.
		Assert.DoesNotContain("sound: UI/magic", game.Run(Wipe));
	}

	[Fact]
	public void AnEyebrowDroppedOffThePlateGoesBackAndThreeOnThePlateCompleteTheStep()
	{
		using var game = Enter();
		// The tweezers dropped at (0, -3) pick up no eyebrow, so no ouch.
		Assert.DoesNotContain("ouch", game.Run("drag " + Bar + "Tool2 0,-3\nwait 1"));

		var eyebrow = Game.Find<Eyebrow>(Face + "/Eyebrow1");
		// Dropped at (1.3, 1.5), short of the plate at 3.2: the ouch plays, the eyebrow goes back
		// on the face, its dragged copy hides, and the plate sits at anchored x 715.
		var output = game.Run("drag " + Bar + "Tool2 1.3,1.5 0\nwait 1");
		Assert.Contains("sound: Level_FacialCare/ouch", output);
		Assert.True(eyebrow.m_Eyebrow.gameObject.activeInHierarchy);
		Assert.False(eyebrow.m_UIDragEyebrow.gameObject.activeInHierarchy);
		Assert.Equal(715, Page.viewController.m_EyebrowPlate.anchoredPosition.x);

		game.Run(Pluck + Pluck);
		Assert.False(Page.STEP_2);
		game.Run(Pluck);
		Assert.True(Page.STEP_2);
		// After the third pluck no Eyebrow component is left under the face.
		Assert.Empty(GameObject.Find(Face).GetComponentsInChildren<Eyebrow>());
	}

	[Fact]
	public void EachBeanPopupPressesOneBeanAndTheThirdCompletesTheStep()
	{
		using var game = Enter();
		// The bean tool dropped off the face opens no popup.
		Assert.DoesNotContain("BeanPopup", game.Run("drag " + Bar + "Tool3 0,-3\nwait 1"));

		// Two pinches in one popup still count one bean, and the bean leaves the face.
		game.Run($"drag {Bar}Tool3 {Face}/Bean1\nwait 1\npinch BeanPopup/Container/Content/Bean\npinch BeanPopup/Container/Content/Bean\nwait 1.5");
		Assert.Equal(1, Page.viewController.m_PressedBeanCount);
		Assert.False(Active(Face + "/Bean1"));
		game.Run(Bean(2));
		Assert.False(Page.STEP_3);
		game.Run(Bean(3));
		Assert.True(Page.STEP_3);
	}

	[Fact]
	public void TheChosenMaskDroppedOffThePlateGoesBackAndOnThePlateIsTornOff()
	{
		using var game = Enter();
		game.Run(ChooseMask(2));
		Assert.True(Active(Face + "/MaskRoot/mask_2"));
		Assert.False(Active(Face + "/MaskRoot/mask_0"));

		var mask = GameObject.Find(Face + "/MaskRoot/mask_2").transform;
		// Dropped at (-3, -2), away from the plate, the mask returns to its worn local position.
		game.Run(DropMask(2, "-3,-2"));
		Assert.False(Page.STEP_4);
		Assert.Equal(new Vector3(0, -0.01f, -0.045f), mask.localPosition);

		// On the plate the mask is torn off: step 4 is set, the mask hides and the mask tool is
		// active again.
		game.Run(DropMask(2, "3.2,1.5"));
		Assert.True(Page.STEP_4);
		Assert.False(mask.gameObject.activeInHierarchy);
		Assert.True(Active(Bar + "Tool4"));
	}

	[Fact]
	public void ADabCountsOnceWhenRubbedInAndThreeCompleteTheStep()
	{
		using var game = Enter();
		// By the comment on Rub, 5 rubs are 1.5 s, half of the 3 s, so dab 1 has reached its Step2
		// look.
		game.Run(Dabs + Rub(1, 5));
		Assert.True(Active(Face + "/Cream1/Step2"));
		Assert.False(Active(Face + "/Cream1/Step1"));

		// 5 + 6 = 11 rubs are 3.3 s, so dab 1 is rubbed in; 11 more on it must not count again, so
		// with dab 2 done only two dabs count and step 5 stays unset.
		game.Run(Rub(1, 6) + Rub(1, 11) + Rub(2, 11));
		Assert.False(Active(Face + "/Cream1/Step3"));
		Assert.False(Page.STEP_5);
		game.Run(Rub(3, 11));
		Assert.True(Page.STEP_5);
		Assert.True(Active(Face + "/WithFace"));
	}
}
