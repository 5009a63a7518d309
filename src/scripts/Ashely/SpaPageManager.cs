/*
 * The spa level's page: Awake publishes the instance and Init sets up both controllers. Once
 * loading is removed, it enters the spa module and shows the Level_Spa scene lock with a callback
 * that starts the UI and shows Bella. CheckLevelComplete can animate progress, and it starts the
 * completion sequence only when all five STEP flags are set.
 */
using UnityEngine;

namespace MILELOR
{
	public class SpaPageManager : GamePageManager
	{
		public static SpaPageManager Instance;

		[Space(20)]
		public SpaUIController uiController;
		public SpaPageViewController viewController;

		void Awake()
		{
			Instance = this;
		}

		protected override void Init()
		{
			uiController.Init();
			viewController.Init();
		}

		protected override void OnLoadingRemoved()
		{
			ModuleManager.Instance.EnterModule("comb1.0_core_spa");
			ShowSceneLock(UnlockManager.LEVEL_NAME_LIST[UnlockManager.LEVEL_SPA], () =>
			{
				uiController.StartCoroutine(uiController.ShowUI());
				viewController.ShowBella();
			});
		}

		protected override void OnUnlockContents()
		{
			uiController.UnlockDecoras();
		}

		protected override void OnUnlockLevels()
		{
			uiController.UnlockLevels();
		}

		public bool CheckLevelComplete(bool showChangeAnim = true)
		{
			if (showChangeAnim)
			{
				uiController.ShowProgressChangeAnim();
			}

			if (STEP_1 && STEP_2 && STEP_3 && STEP_4 && STEP_5)
			{
				StartCoroutine(ShowLevelComplete(2));
				return true;
			}
			return false;
		}
	}
}
