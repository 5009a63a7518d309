/*
 * Runs the pool party decoration level from entry to its ending. When loading is removed it enters
 * the level's module and shows the scene lock, then the storyboard; closing the storyboard slides
 * in the UI. CheckLevelComplete starts StartStory only once all five step flags are set.
 * StartStory hides the UI, swaps the decoration view for the story controller and plays the
 * drowning sequence, and that sequence ends by calling ShowLevelComplete. The story and UI
 * controllers call back into this manager through the static Instance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class PartyDecoaManager : GamePageManager {

    /// <summary>
    /// Assigned in Awake, so it refers to the most recently awakened manager. The story and UI
    /// controllers read it to reach this page.
    /// </summary>
    public static PartyDecoaManager Instance;

	[Space(20)]
	public PartyDecoaUIController uiController;

    public PartyDecoaViewController viewController;

	public PartyDecoaStoryController storyController;

    private void Awake() {
        Instance = this;
    }

    protected override void Init()
    {
        uiController.Init();
        viewController.Init();
        storyController.Init();
		// Loads the dialog file whose entries the story controller later shows by index 0, 1 and
		// 2.
		DialogManager.GetInstance().InitDialog("dialog/Dialog_Level_Party.xml");
    }

    protected override void OnLoadingRemoved()
    {
		ModuleManager.Instance.EnterModule("comb1.0_core_party_decoration",false);
		
		// The steps are nested callbacks, so the storyboard waits for the scene lock to finish and
		// ShowUI waits for the storyboard to close.
		ShowSceneLock(UnlockManager.LEVEL_NAME_LIST[UnlockManager.LEVEL_PATRY],()=>{
			StoryBoardPopup.ShowStoryBoardWithText("Level_Party/storyboard.png","Sunshine! Swimwear! Icy drinks! I can not swim but I love pool party!","Level_Party/storyboard",6).onCloseEvent.AddListener(()=>{
				uiController.StartCoroutine(uiController.ShowUI());
			});
		});
    }

    protected override void OnUnlockContents()
    {
        uiController.UnlockToolsAndDecoras();
    }

    protected override void OnUnlockLevels()
    {
        
    }

	// ----------------complete logic--------------------
	public bool CheckLevelComplete(bool showChangeAnim = true)
	{

		if(showChangeAnim){
			// The progress button spins whenever showChangeAnim is true, even when the level is
			// not yet complete.
			uiController.ShowProgressChangeAnim();
		}

		// Returns true and starts the story only when all five flags are true; any false flag
		// returns false and changes nothing else.
		if(STEP_1 && STEP_2 && STEP_3 && STEP_4 && STEP_5)
		{
			StartCoroutine(StartStory());
			return true;
		}
		return false;
	}

    IEnumerator ShowAnim()
    {
        BlockLayer.Show("BlockLayer2");
		
		yield return new WaitForSeconds(2f);

		uiController.HideBtns();
		uiController.HideFirstBar();
		uiController.HideSecondBar(false);

		yield return new WaitForSeconds(2f);
		
		BlockLayer.Remove();
		viewController.StartCoroutine(viewController.ShowAnim());
    }

    public IEnumerator ShowLevelComplete()
    {
        BlockLayer.Show("BlockLayer2");

		yield return new WaitForSeconds(0.5f);

        // Raises the unlocked map level to 4 only if it is lower, so a higher saved level is never
        // reduced.
        if (UnlockManager.instance.GetUnlockMapLevel() < 4)
        {
            BasePageManager.sharedData["UnlockedMap"] = 4;
            UnlockManager.instance.SetMapLevel(4);
        }
        UnlockManager.instance.SaveLvCompleteCount();

        AudioManager.Instance.PlaySoundEffect("UI/MagicWand", 1f);
        levelfinishParticle.Play();

        // Input stays blocked from the start until this wait ends, about 2.5 s in total, so the
        // particles and sound finish before the present popup opens.
        yield return new WaitForSeconds(2f);

        BlockLayer.Remove();
		BasePopUp.Show<PresentPopupController>("PresentPopup");
    }

    void OnDisable() {
    }

	// story
	public IEnumerator StartStory()
	{
		BlockLayer.Show("BlockLayer2");
		
		yield return new WaitForSeconds(2f);

		uiController.HideBtns();
		uiController.HideFirstBar();
		uiController.HideSecondBar(false);

		yield return new WaitForSeconds(2f);

		// The flash fades in over 0.05 s and out over 1 s. The view and story objects swap
		// immediately afterwards, so the swap happens behind a screen that is almost fully white.
		StartCoroutine(PartyDecoaManager.Instance.uiController.FlashWhiteScreen(0.05f,1f));

		viewController.gameObject.SetActive(false);
		storyController.gameObject.SetActive(true);
		// The handler is added before StartPreLoad, so finishing the preload lifts the input block
		// and starts the drowning sequence.
		storyController.OnPreloaded += ()=>{
			BlockLayer.Remove();

			storyController.StartCoroutine(storyController.StartDrowningAnim());
		};
		storyController.StartPreLoad();
	}



}
