/*
 * Purchase popup: Buy plays the button sound and starts a purchase for the product of shopType. On
 * success, Full_Version broadcasts both unlock events, All_Content and Full_Level broadcast one
 * each, and No_Ads broadcasts none; then the popup closes. A failed purchase leaves it open.
 */
using SA.IOSNative.NewStore;

public class IapPopUp : BasePopUp
{
	public enum IapShopType
	{
		Free,
		Full_Version,
		All_Content,
		Full_Level,
		No_Ads
	}

	public static IapPopUp Instance;

	public IapShopType shopType;

	void Awake()
	{
		Instance = this;
	}

	public void OnClickBuy()
	{
		AudioManager.Instance.PlaySoundEffect("UI/button_common");
		Billing.Purchase(UnlockManager.ProductId(shopType), paid =>
		{
			if (!paid)
				return;
			if (shopType == IapShopType.Full_Version || shopType == IapShopType.All_Content)
				Messenger.Broadcast("event_unlock_content");
			if (shopType == IapShopType.Full_Version || shopType == IapShopType.Full_Level)
				Messenger.Broadcast("event_unlock_level");
			Close();
		});
	}

	protected override void OnDestroy()
	{
		if (Instance == this)
			Instance = null;
		base.OnDestroy();
	}
}
