/*
 * Yes/no popup: CreateAlert opens it and stores it as the static instance, and Show sets the
 * message and callback.
 */
using System;
using UnityEngine.UI;

public class ConfirmPopUpController : BasePopUp
{
	public static ConfirmPopUpController instance;

	public Text txtInfo;

	Action<bool> m_Callback;

	public static ConfirmPopUpController CreateAlert()
	{
		instance = Show<ConfirmPopUpController>("ConfirmPopUp");
		return instance;
	}

	public void Show(string message, Action<bool> callback)
	{
		txtInfo.text = message;
		m_Callback = callback;
	}

	public void OnClickYes()
	{
		Answer(true);
	}

	public void OnClickNo()
	{
		Answer(false);
	}

	void Answer(bool result)
	{
		AudioManager.Instance.PlaySoundEffect("UI/button_common");
		var callback = m_Callback;
		// The callback is cleared first so it runs at most once; it runs while the close animation
		// is still playing.
		m_Callback = null;
		Close();
		if (callback != null)
			callback(result);
	}

	protected override void OnDestroy()
	{
		if (instance == this)
			instance = null;
		base.OnDestroy();
	}
}
