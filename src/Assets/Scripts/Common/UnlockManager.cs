/*
 * Holds progress and purchase checks. The current level, the highest unlocked map level, a
 * completed-level count and a rate flag live in PlayerPrefs, and purchases are asked of Billing by
 * product id. The instance is made on first access and keeps no state of its own; the ids and
 * currentLv are statics.
 */
using System;
using UnityEngine;
using SA.IOSNative.NewStore;

public class UnlockManager
{
	public static string full_version = string.Empty;
	public static string all_content = string.Empty;
	public static string all_level = string.Empty;
	public static string no_ads = string.Empty;

	public static readonly string[] LEVEL_NAME_LIST = { "Level_Spa", "Level_Makeup", "Level_Party", "Level_CarRepair", "Level_FacialCare" };
	public const int LEVEL_SPA = 0;
	public const int LEVEL_MAKEUP = 1;
	public const int LEVEL_PATRY = 2;
	public const int LEVEL_CARREPAIR = 3;
	public const int LEVEL_FACIALCARE = 4;

	public static int currentLv = 1;

	static UnlockManager s_Instance;

	public static UnlockManager instance
	{
		get
		{
			if (s_Instance == null)
				s_Instance = new UnlockManager();
			return s_Instance;
		}
	}

	public void Init()
	{
		// The saved level is clamped from 1 to the list length, 5: a saved 0 reads as 1 and a
		// saved 9 as 5.
		currentLv = Mathf.Clamp(PlayerPrefs.GetInt("CurrentLv", 1), 1, LEVEL_NAME_LIST.Length);
	}

	public void SaveCurrentlv()
	{
		PlayerPrefs.SetInt("CurrentLv", currentLv);
		PlayerPrefs.Save();
	}

	public int GetUnlockMapLevel()
	{
		return Mathf.Max(1, PlayerPrefs.GetInt("UnlockMapLevel", 1));
	}

	public void SetMapLevel(int level)
	{
		PlayerPrefs.SetInt("UnlockMapLevel", level);
		PlayerPrefs.Save();
	}

	public void ResetMapLevel()
	{
		currentLv = 1;
		// This key is not saved here; the Save inside SetMapLevel on the next line flushes it too.
		PlayerPrefs.SetInt("CurrentLv", 1);
		SetMapLevel(1);
	}

	public void SaveLvCompleteCount()
	{
		PlayerPrefs.SetInt("LvCompleteCount", GetLvCompleteCount() + 1);
		PlayerPrefs.Save();
	}

	public int GetLvCompleteCount()
	{
		return PlayerPrefs.GetInt("LvCompleteCount", 0);
	}

	public bool GetRateused()
	{
		return PlayerPrefs.GetInt("Rateused", 0) == 1;
	}

	public void SetRateused(bool used)
	{
		PlayerPrefs.SetInt("Rateused", used ? 1 : 0);
		PlayerPrefs.Save();
	}

	public static string ProductId(IapPopUp.IapShopType type)
	{
		switch (type)
		{
			case IapPopUp.IapShopType.Full_Version: return full_version;
			case IapPopUp.IapShopType.All_Content: return all_content;
			case IapPopUp.IapShopType.Full_Level: return all_level;
			case IapPopUp.IapShopType.No_Ads: return no_ads;
			default: return string.Empty;
		}
	}

	public bool IsBought(IapPopUp.IapShopType type)
	{
		// Free is always bought; otherwise owning the full version or the type's own product is
		// enough.
		return type == IapPopUp.IapShopType.Free || Billing.IsPurchased(full_version) || Billing.IsPurchased(ProductId(type));
	}

	public bool IsLevelOpen(string levelName)
	{
		// Map level N opens the first N names: at 2, Level_Spa (index 0) and Level_Makeup (1) are
		// open. A name not in the list gives -1, which is below any map level, so it counts as
		// open.
		return Array.IndexOf(LEVEL_NAME_LIST, levelName) < GetUnlockMapLevel() || IsBought(IapPopUp.IapShopType.Full_Level);
	}
}
