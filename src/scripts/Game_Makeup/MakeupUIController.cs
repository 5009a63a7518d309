using UnityEngine;

public class MakeupUIController : LevelUIController
{
	public RectTransform blusherIcons;

	protected override void Awake()
	{
		base.Awake();
		// The blusher bar starts hidden.
		blusherIcons.gameObject.SetActive(false);
	}

	public override void UnlockDecoras()
	{
		base.UnlockDecoras();
		UnlockToolIcons(blusherIcons);
	}

	public void ShowChecklistPopup(Transform btn)
	{
		BasePopUp.Show<CheckListPopup>("MakeupCheckListPopup", btn);
	}

	public void ShowBagPopup(Transform from)
	{
		BasePopUp.Show<BagPopup>("BagPopup", from);
	}

	protected override void OnSecondBarHidden(Transform bar)
	{
		// Closing the blusher bar is what completes STEP_3, and only the first time.
		if (bar == blusherIcons && !MakeupPageManager.Instance.STEP_3)
		{
			MakeupPageManager.Instance.STEP_3 = true;
			MakeupPageManager.Instance.quanpingParticle.Play();
			MakeupPageManager.Instance.CheckLevelComplete();
			AudioManager.Instance.PlaySoundEffect("UI/magic", 1f, 0);
		}
	}
}
