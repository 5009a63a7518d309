/*
 * Sets up the map page by initialising the scene view before the UI. Once loading is removed, it
 * enters the map module, starts both show coroutines and may open the rate-us popup. Awake stores
 * this instance in a static field.
 */
using UnityEngine;

public class MapPageManager : GamePageManager {
    public static MapPageManager Instance;
	
	[Space]
	public MapPageViewController viewController;

	public MapUIController uiController;

    private void Awake()
    {
        Instance = this;
    }

    protected override void Init()
    {
		#region 初始化场景对象

		viewController.Init ();

		#endregion

		#region 初始化UI

        uiController.Init ();

		#endregion
	}

	protected override void OnLoadingRemoved()
	{
		#region 场景动画初始化

		//menu enter
		ModuleManager.Instance.EnterModule("comb1.0_map", false);

		viewController.StartCoroutine (viewController.ShowAnim());
		uiController.StartCoroutine (uiController.ShowUI());

        int count = UnlockManager.instance.GetLvCompleteCount();
        // The popup opens on every third completed level, for example at counts 3, 6 and 9, unless
        // the rating flag is already set.
        if(count>0 && count%3==0 && !UnlockManager.instance.GetRateused())
        {
            RateUsPopUpAuto rateUsPopUpAuto = BasePopUp.Show<RateUsPopUpAuto>("RateUsPopUpAuto");
        }


		#endregion
    }
}
