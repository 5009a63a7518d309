/*
 * Runs the facial care level on top of GamePageManager. After the shared preload it initialises
 * its UI and view controllers. Once the loading screen is gone it records the module and waits
 * until the level is open or bought, then animates the UI in and calls the view controller.
 * Purchases unlock tools through the UI controller, and CheckLevelComplete ends the level once all
 * five step flags are set.
 */
using UnityEngine;

public class FacialCarePageManager : GamePageManager
{
    public static FacialCarePageManager Instance;

    [Space(20)]
    public FacialCareUIController uiController;
    public FacialCarePageViewController viewController;

    void Awake()
    {
        // Set on each Awake, so it refers to the page that awoke last.
        Instance = this;
    }

    protected override void Init()
    {
        uiController.Init();
        viewController.Init();
    }

    protected override void OnLoadingRemoved()
    {
        ModuleManager.Instance.EnterModule("comb1.0_core_facial_care");
        ShowSceneLock(UnlockManager.LEVEL_NAME_LIST[UnlockManager.LEVEL_FACIALCARE], () =>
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

        // Next map level 0 means the map unlock inside ShowLevelComplete only applies while the
        // unlocked map level is below 0.
        if (STEP_1 && STEP_2 && STEP_3 && STEP_4 && STEP_5)
        {
            StartCoroutine(ShowLevelComplete(0));
            return true;
        }
        return false;
    }
}
