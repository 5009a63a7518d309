/*
 * Drives the car repair level. Init prepares the story and UI controllers, loads the level's
 * dialog file and swaps a loaded texture onto a shared animation material; OnDisable puts the
 * original texture back. When the loading screen is removed, the scene lock is shown, then a
 * storyboard popup, and closing that popup starts the story animation. StartRepair and
 * StartEndAnim fade a full-screen mask in and out to hide the swap between the story view and the
 * repair view. CheckLevelComplete reports whether all five steps are done, and ShowLevelComplete
 * raises the saved map level and opens the present popup.
 */
using DG.Tweening;
using Spine.Unity;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

    public class CarRepairManager : GamePageManager
    {
        /// <summary>
        /// Set in Awake; the story controller reaches this level through it, so it refers to the
        /// most recently awakened instance.
        /// </summary>
        public static CarRepairManager Instance;
        [Space(10)]
        public CarRepairUIController uiController;
        public CarRepairViewController viewController;
        public CarRepairStoryController storyController;
        public Image mask;
        public Material m_animMat;

        /// <summary>
        /// The material's texture from before Init replaced it. The material is an asset, so
        /// without this restore the loaded texture would stay on it after the scene ends.
        /// </summary>
        Texture m_CachedanimTex;

        void Awake()
        {
            Instance = this;
        }

        protected override void Init()
        {
            storyController.Init();
            uiController.Init();
            DialogManager.GetInstance().InitDialog("dialog/Dialog_Level_CarRepair.xml");

            // The cache has to be taken before the swap below, or the loaded texture would be the
            // one cached and later restored.
            m_CachedanimTex = m_animMat.mainTexture;
            m_animMat.mainTexture = loadedTexture2D["Level_CarRepair/AnimationTex.png"];
        }

        protected override void OnLoadingRemoved()
        {
            ModuleManager.Instance.EnterModule("comb1.0_core_car_repair");
            // Callbacks are nested, so the storyboard only appears after the lock is dismissed,
            // and the story animation only starts after the storyboard closes.
            ShowSceneLock(UnlockManager.LEVEL_NAME_LIST[UnlockManager.LEVEL_CARREPAIR], () =>
            {
                StoryBoardPopup.ShowStoryBoardWithText("Level_CarRepair/storyboard.png", "I am drowning, I felt like I am dying, but I woke up. It's like a nightmare, I'm definitely missing something, what happened to me after all?", "Level_CarRepair/storyboard", 10).onCloseEvent.AddListener(()=>
                {
                    storyController.ShowAnim();
                });
            });
        }

        public void StartRepair()
        {
            // The mask is moved to the front and made fully transparent so it can fade in over
            // every other element.
            mask.gameObject.SetActive(true);
            mask.transform.SetAsLastSibling();
            mask.color = new Color(1, 1, 1, 0);
            mask.DOFade(1, 0.5f).OnComplete(() =>
            {
                storyController.gameObject.SetActive(false);
                viewController.gameObject.SetActive(true);

                // The handler is attached before StartPreLoad is called, so the preload-finished
                // event cannot be missed.
                viewController.OnPreloaded += delegate ()
                {
                    viewController.Init();

                    // Second half of the cross-fade: after the repair view is initialised, the
                    // mask fades out after a 0.1 second delay. The UI coroutine is then started on
                    // uiController rather than on this manager.
                    mask.DOFade(0, 0.5f).SetDelay(0.1f).OnComplete(() =>
                    {
                        mask.gameObject.SetActive(false);
                        uiController.StartCoroutine(uiController.ShowUI());
                    });
                };

                viewController.StartPreLoad();
            });
        }

        public void StartEndAnim()
        {
            mask.gameObject.SetActive(true);
            mask.transform.SetAsLastSibling();
            mask.color = new Color(1, 1, 1, 0);
            // Unlike StartRepair, the repair view is hidden at once, before the mask becomes
            // opaque.
            viewController.gameObject.SetActive(false);
            mask.DOFade(1, 0.5f).OnComplete(() =>
            {
                storyController.gameObject.SetActive(true);
                storyController.StartEndAnim();

                mask.DOFade(0, 0.5f).SetDelay(0.1f).OnComplete(() =>
                {
                    mask.gameObject.SetActive(false);
                });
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

        /// <summary>
        /// Returns true only when all five step flags are set. In that case it also plays the voice
        /// line and shows the second bar with the colour icons. Passing false skips the progress
        /// animation.
        /// </summary>
        public bool CheckLevelComplete(bool showChangeAnim = true)
        {
            if (showChangeAnim)
            {
                uiController.ShowProgressChangeAnim();
            }  
            if (STEP_1 && STEP_2 && STEP_3 && STEP_4 && STEP_5)
            {
                AudioManager.Instance.PlaySoundEffect("Level_CarRepair/male_lets_add_personal_flavor");
                uiController.ShowSecondBar(uiController.repairColorIcons);
                return true;
            }

            return false;
        }


        public IEnumerator ShowLevelComplete()
        {
            // The map level is only raised to 5, never lowered, and sharedData records the same
            // value.
            if (UnlockManager.instance.GetUnlockMapLevel() < 5)
            {
                BasePageManager.sharedData["UnlockedMap"] = 5;
                 UnlockManager.instance.SetMapLevel(5);
            }
            
            UnlockManager.instance.SaveLvCompleteCount();
            AudioManager.Instance.PlaySoundEffect("UI/MagicWand");
            levelfinishParticle.Play();
            // The block layer covers the 2 second wait while the particles play, and is removed
            // just before the present popup opens.
            BlockLayer.Show("BlockLayer2");
            yield return new WaitForSeconds(2);
            BlockLayer.Remove();
            BasePopUp.Show<PresentPopupController>("PresentPopup");
        }

        void OnDisable()
        {

            // Both null checks keep this from overwriting the material when Init never ran or the
            // material is gone.
            if (m_CachedanimTex != null && m_animMat != null)
                m_animMat.mainTexture = m_CachedanimTex;
        }
    }
