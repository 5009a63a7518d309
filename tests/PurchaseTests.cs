/*
 * Checks paid content through IapPopUp and Billing.MarkPaid: a locked flower, a level loaded
 * before the map reaches it, and the full-version product. Buying succeeds only once MarkPaid has
 * recorded the right product, so the tests tap BtnBuy both before and after marking.
 */
using System.Collections.Generic;
using SA.IOSNative.NewStore;
using UnityEngine;
using Xunit;

public class PurchaseTests
{
	[Fact]
	public void ALockedFlowerStaysLockedUnpaidAndUnlocksOnceTheStoreSaysPaid()
	{
		using var game = new Game(new Dictionary<string, int> { ["UnlockMapLevel"] = 5, ["CurrentLv"] = 3 });
		game.EnterLevel(3);
		var output = game.Run("click StoryBoardPopup/Container/Image\nwait 3\nclick BtnFlower\nwait 2.5\nclick Flower_8\nwait 1");
		Assert.Contains("popup: IapPopUp opened", output);
		Assert.Equal(IapPopUp.IapShopType.All_Content, IapPopUp.Instance.shopType);

		// Unpaid, BtnBuy leaves the popup open and the flower locked.
		Assert.DoesNotContain("popup: IapPopUp closed", game.Run("click IapPopUp/Container/BtnBuy\nwait 1"));
		// The lock object is taken before payment so that its change of state can be seen.
		var lockIcon = GameObject.Find("Flower_8").transform.Find("Lock").gameObject;
		Assert.True(lockIcon.activeInHierarchy);

		Billing.MarkPaid(UnlockManager.all_content);
		Assert.Contains("popup: IapPopUp closed", game.Run("click IapPopUp/Container/BtnBuy\nwait 1"));
		Assert.False(lockIcon.activeInHierarchy);
		game.Run("click Flower_8\nwait 1");
		var flower = PartyDecoaManager.Instance.viewController.m_Decorate1.GetChild(0).GetComponent<SpriteRenderer>();
		Assert.Equal("Level_Party/flowers/Style_5_8.png", flower.sprite.name);
	}

	[Fact]
	public void ALevelNotReachedOnTheMapAsksForAllLevelsAndStartsOnceBought()
	{
		using var game = new Game();
		game.Run("wait 3");
		// A fresh game has no map progress, so loading Level_Party directly asks for Full_Level
		// instead of opening the story.
		Loading.Create("Level_Party", 0);
		var output = game.Run("wait 2");
		Assert.Contains("popup: IapPopUp opened", output);
		Assert.DoesNotContain("StoryBoardPopup", output);
		Assert.Equal(IapPopUp.IapShopType.Full_Level, IapPopUp.Instance.shopType);

		Billing.MarkPaid(UnlockManager.all_content);
		// all_content does not cover the level purchase; only all_level opens the storyboard.
		Assert.DoesNotContain("StoryBoardPopup", game.Run("click IapPopUp/Container/BtnBuy\nwait 1"));
		Billing.MarkPaid(UnlockManager.all_level);
		Assert.Contains("popup: StoryBoardPopup opened", game.Run("click IapPopUp/Container/BtnBuy\nwait 1"));
	}

	[Fact]
	public void TheFullVersionStandsForEveryProduct()
	{
		using var game = new Game();
		game.Run("wait 0.2");
		// full_version alone satisfies both shop types and opens the facial care level.
		Billing.MarkPaid(UnlockManager.full_version);
		Assert.True(UnlockManager.instance.IsBought(IapPopUp.IapShopType.All_Content));
		Assert.True(UnlockManager.instance.IsBought(IapPopUp.IapShopType.Full_Level));
		Assert.True(UnlockManager.instance.IsLevelOpen(UnlockManager.LEVEL_NAME_LIST[UnlockManager.LEVEL_FACIALCARE]));
	}
}
