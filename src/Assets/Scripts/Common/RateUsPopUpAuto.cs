/*
 * Rating popup: Rate records the choice, opens rateUrl and closes; Later only closes.
 */
using UnityEngine;

public class RateUsPopUpAuto : BasePopUp
{
	public string rateUrl;

	public void OnClickRate()
	{
		AudioManager.Instance.PlaySoundEffect("UI/button_common");
		UnlockManager.instance.SetRateused(true);
		Application.OpenURL(rateUrl);
		Close();
	}

	public void OnClickLater()
	{
		AudioManager.Instance.PlaySoundEffect("UI/button_common");
		Close();
	}
}
