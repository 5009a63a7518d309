/*
 * Drives the makeup level (level 2) through Game.Run scripts of drag, click and wait commands,
 * then checks both the output lines (sound:, popup:, scene:) and the scene objects. The constants
 * are script pieces that each test joins together. Enter builds a game whose saved progress has
 * level 2 reached and current, then enters that level. Each test disposes the game through using.
 * One test plays every step through to the present popup and the map; the others replay single
 * tools to check repeats, wrong drops and early closing.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class MakeupTests
{
	const string Face = "GameView/Bella/root/body/face/", Bar = "Canvas/Left/FirstBar/", Blushers = "Canvas/Left/SecondBar/ScrollBar/Viewport/Content/BlusherIcons/";
	/// <summary>
	/// Ends with a space and no line break, so every use must append the drag's third token and its
	/// own newline, as in Hair + "3.5\nwait 1\n".
	/// </summary>
	const string Hair = "drag " + Bar + "HairTool " + Face + "HairZone ";
	/// <summary>
	/// Drops inside the eyeshadow popup use a number pair such as -1,0.9 as the drop point instead
	/// of an object path. The script picks a colour, a lash, a sticker and one diamond, then closes
	/// the popup.
	/// </summary>
	const string Eyes = "drag " + Bar + "EyeshadowTool " + Face + "EyeZone\nwait 3\nclick MakeupEyePopup/Container/Color2\n" +
		"drag MakeupEyePopup/Container/Eye/Eyeshadow -1,0.9\nclick MakeupEyePopup/Container/Lash1\nclick MakeupEyePopup/Container/Sticker1\n" +
		"drag MakeupEyePopup/Container/Eye/EyeContainer/Diamods/Diamond1 0.5,0.9\nclick MakeupEyePopup/Container/BtnClose\nwait 1\n";
	const string Blusher = "drag " + Bar + "BlusherTool " + Face + "CheekZone\nwait 4\nclick " + Blushers + "blusher_2\n";
	/// <summary>
	/// Picking a blusher does not finish the blusher step; the magic sound comes only when this
	/// closes the second bar.
	/// </summary>
	const string CloseBlusher = "click Canvas/Left/SecondBar/BtnBack\nwait 3\n";
	const string Mouth = "drag " + Bar + "LipstickTool " + Face + "MouthZone\nwait 3\nclick MakeupMouthPopup/Container/Color1\n" +
		"drag MakeupMouthPopup/Container/Mouth/Lipstick 1,0.9\nclick MakeupMouthPopup/Container/Sticker1\nclick MakeupMouthPopup/Container/BtnClose\nwait 1\n";
	/// <summary>
	/// Only opens the bag popup; each part is then placed with Part.
	/// </summary>
	const string Bag = "drag " + Bar + "BagTool GameView/Bella/BagZone\nwait 2\n";

	/// <summary>
	/// Builds one drag of a bag part onto a target point; Part("Lipstick", "Phone") is the
	/// mismatched pairing used to check a refused drop.
	/// </summary>
	static string Part(string part, string place) => "drag BagPopup/Container/Parts/" + part + " BagPopup/Container/TargetPoints/" + place + "\n";

	static Game Enter()
	{
		// With map level 2 both reached and current, entering level 2 needs no purchase, and
		// finishing it raises UnlockMapLevel from 2 to 3.
		var game = new Game(new Dictionary<string, int> { ["UnlockMapLevel"] = 2, ["CurrentLv"] = 2 });
		game.EnterLevel(2);
		return game;
	}

	/// <summary>
	/// Read through the singleton on every use, so each access sees the manager of the level loaded
	/// at that moment.
	/// </summary>
	static MakeupPageManager Page => MakeupPageManager.Instance;

	[Fact]
	public void HairEyesBlusherMouthAndBagCompleteTheLevelAndOpenTheParty()
	{
		using var game = Enter();
		// The 3.5 hold is long enough to reach hairfront_3, and the closing wait 8 covers the bag
		// closing and the level-complete flow up to the present popup.
		var output = game.Run(Hair + "3.5\nwait 1\n" + Eyes + Blusher + CloseBlusher + Mouth + Bag +
			Part("Lipstick", "Lipstick") + Part("Mirror", "Mirror") + Part("Perfume", "Perfume") + Part("Phone", "Phone") + "wait 8");
		var view = Page.gameViewController;
		Assert.True(GameObject.Find(Face + "hair/hair/hairfront_3"));
		var eyeshadow = (Texture2D)view.leftEyeShadow.canvasMat.mainTexture;
		Assert.Same(eyeshadow, view.rightEyeshadow.canvasMat.mainTexture);
		// Both eyes share one eyeshadow texture, and at least one non-transparent pixel shows
		// paint was actually applied.
		Assert.Contains(eyeshadow.GetPixels32(), p => p.a > 0);
		Assert.Equal(new[] { "Lash1", "Lash1", "Sticker1", "Sticker1" }, new[] { view.leftEyelash.sprite.name, view.rightEyelash.sprite.name, view.leftSticker.sprite.name, view.rightSticker.sprite.name });
		Assert.Equal(2, view.eyeContainer.childCount);
		Assert.True(view.m_BlusherRoot.Find("blusher_2").gameObject.activeInHierarchy);
		// The lipstick paint texture is the very object used as _MaskTex on the mouth light
		// material.
		Assert.Same(view.lipstickCanvas.canvasMat.mainTexture, view.mouthLight.material.GetTexture("_MaskTex"));
		Assert.Equal("Sticker1", view.mouthSticker.sprite.name);
		Assert.Equal("glass", view.bella.GetComponent<Animator>().state);
		Assert.Contains("popup: BagPopup closed", output);
		Assert.True(Page.STEP_1 && Page.STEP_2 && Page.STEP_3 && Page.STEP_4 && Page.STEP_5);

		Assert.Contains("popup: PresentPopup opened", output);
		Assert.Equal(3, UnlockManager.instance.GetUnlockMapLevel());
		Assert.Equal(1, UnlockManager.instance.GetLvCompleteCount());
		Assert.Contains("scene: MapPage", game.Run("click PresentPopup/Container/BtnMap\nwait 2"));
	}

	[Fact]
	public void HairChangesEveryNinetyHoverFramesAndCompletesOnceAfterTheThirdStyle()
	{
		using var game = Enter();
		var hair = GameObject.Find(Face + "hair/hair").transform;
		// Each drag runs alone so the style can be checked after it: two one-second holds give
		// hairfront_1 and then hairfront_2, and STEP_1 is still unset.
		game.Run(Hair + "1\nwait 1");
		Assert.True(hair.Find("hairfront_1").gameObject.activeInHierarchy);
		game.Run(Hair + "1\nwait 1");
		Assert.True(hair.Find("hairfront_2").gameObject.activeInHierarchy);
		Assert.False(Page.STEP_1);

		// The 1.5 second hold reaches hairfront_3 with the magic sound and STEP_1; a later 2
		// second hold repeats neither and keeps the third style.
		Assert.Contains("sound: UI/magic", game.Run(Hair + "1.5\nwait 1"));
		Assert.True(hair.Find("hairfront_3").gameObject.activeInHierarchy);
		Assert.True(Page.STEP_1);
		Assert.DoesNotContain("sound: UI/magic", game.Run(Hair + "2\nwait 1"));
		Assert.True(hair.Find("hairfront_3").gameObject.activeInHierarchy);
	}

	[Fact]
	public void RedoingTheEyesOrTheBlusherReplacesTheLookButCompletesTheStepOnce()
	{
		using var game = Enter();
		Assert.Contains("sound: UI/magic", game.Run(Eyes));
		// A second full eye run plays only the shiny sound.
		var again = game.Run(Eyes);
		Assert.Contains("sound: UI/shiny", again);
		Assert.DoesNotContain("sound: UI/magic", again);
		// Still two children after the repeat, so redoing the eyes replaces the decorations rather
		// than adding more.
		Assert.Equal(2, Page.gameViewController.eyeContainer.childCount);

		// blusher_1 chosen after blusher_2 in the same bar replaces it.
		game.Run(Blusher + "click " + Blushers + "blusher_1\n");
		var blushers = Page.gameViewController.m_BlusherRoot;
		Assert.True(blushers.Find("blusher_1").gameObject.activeInHierarchy);
		Assert.False(blushers.Find("blusher_2").gameObject.activeInHierarchy);
		Assert.Contains("sound: UI/magic", game.Run(CloseBlusher));
		Assert.True(Page.STEP_3);
		Assert.DoesNotContain("sound: UI/magic", game.Run(Blusher + CloseBlusher));
		Assert.False(Page.STEP_1 || Page.STEP_4 || Page.STEP_5);
	}

	[Fact]
	public void AToolOrAPartDroppedWhereNothingTakesItGoesBackAndChangesNothing()
	{
		using var game = Enter();
		// The lipstick dropped on the eye zone opens no popup, and its icon returns to local zero.
		var output = game.Run("drag " + Bar + "LipstickTool " + Face + "EyeZone\nwait 1");
		Assert.DoesNotContain("popup:", output);
		Assert.Equal(Vector3.zero, GameObject.Find(Bar + "LipstickTool/Icon").transform.localPosition);
		Assert.False(Page.STEP_2 || Page.STEP_4);

		// A part dropped on the wrong target plays no click sound and stays under Parts; the right
		// target then takes it as its child.
		output = game.Run(Bag + Part("Lipstick", "Phone") + "wait 2");
		Assert.DoesNotContain("sound: UI/Click", output);
		Assert.True(GameObject.Find("BagPopup/Container/Parts/Lipstick"));
		game.Run(Part("Lipstick", "Lipstick") + "wait 2");
		Assert.True(GameObject.Find("BagPopup/Container/TargetPoints/Lipstick/Lipstick"));
	}

	[Fact]
	public void TheBagCompletesOnlyWithItsLastPartAndClosingItEarlyCompletesNothing()
	{
		using var game = Enter();
		// Three of four parts leave the bag open, and closing it by hand does not set STEP_5.
		var output = game.Run(Bag + Part("Lipstick", "Lipstick") + Part("Mirror", "Mirror") + Part("Perfume", "Perfume") + "wait 4");
		Assert.DoesNotContain("popup: BagPopup closed", output);
		Assert.Contains("popup: BagPopup closed", game.Run("click BagPopup/Container/BtnClose\nwait 1"));
		Assert.False(Page.STEP_5);

		// This time all four parts are placed; the last plays timetoparty, closes the bag and sets
		// STEP_5. The level does not finish because the other steps were never done.
		output = game.Run(Bag + Part("Lipstick", "Lipstick") + Part("Mirror", "Mirror") + Part("Perfume", "Perfume") + Part("Phone", "Phone") + "wait 5");
		Assert.Contains("sound: Level_Makeup/timetoparty", output);
		Assert.Contains("popup: BagPopup closed", output);
		Assert.True(Page.STEP_5);
		Assert.DoesNotContain("PresentPopup", output);
	}
}
