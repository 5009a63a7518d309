using UnityEngine;

public class MakeupPageManager : GamePageManager
{
	public static MakeupPageManager Instance;

	[Space(20)]
	public MakeupUIController uiController;
	public MakeupGameViewController gameViewController;

	void Awake()
	{
		// Instance is set in Awake so other scripts can use it from Start on.
		Instance = this;
	}

	protected override void Init()
	{
		uiController.Init();
		gameViewController.Init();
		gameViewController.StartPreLoad();
	}

	protected override void OnLoadingRemoved()
	{
		ModuleManager.Instance.EnterModule("comb1.0_core_makeup");
		ShowSceneLock(UnlockManager.LEVEL_NAME_LIST[UnlockManager.LEVEL_MAKEUP], () =>
		{
			uiController.StartCoroutine(uiController.ShowUI());
			gameViewController.ShowBella();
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
		// The progress animation plays whether or not the level is done. True is returned only
		// once all five steps are set, which also starts ShowLevelComplete(3).
		if (showChangeAnim)
		{
			uiController.ShowProgressChangeAnim();
		}

		if (STEP_1 && STEP_2 && STEP_3 && STEP_4 && STEP_5)
		{
			StartCoroutine(ShowLevelComplete(3));
			return true;
		}
		return false;
	}
}
