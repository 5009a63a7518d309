/*
 * Spa level UI that opens the spa checklist popup for a given button.
 */
using UnityEngine;

namespace MILELOR
{
	public class SpaUIController : LevelUIController
	{
		public void ShowChecklistPopup(Transform btn)
		{
			BasePopUp.Show<CheckListPopup>("SpaCheckListPopup", btn);
		}
	}
}
