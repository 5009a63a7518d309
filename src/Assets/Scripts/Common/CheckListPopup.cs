/*
 * Shows one tick object per step, active when the matching step flag on the current game page is
 * set.
 */
using UnityEngine;

public class CheckListPopup : BasePopUp
{
	public GameObject[] ticks;

	protected override void OnStart()
	{
		base.OnStart();
		var page = GamePageManager.gamePageInstance;
		bool[] steps = { page.STEP_1, page.STEP_2, page.STEP_3, page.STEP_4, page.STEP_5 };
		for (int i = 0; i < ticks.Length; i++)
			ticks[i].SetActive(steps[i]);
	}
}
