/*
 * Runs the home page. Init hides the logo, play button and arrow, and caches the original textures
 * of three shared animation materials. PreLoadComplete assigns loaded textures to the buttons, the
 * background and those materials, and OnDisable restores the cached textures. After the loading
 * screen is removed, ShowAnim reveals the logo with music, then pops in the play button and arrow,
 * and only then lets the play button respond to touch. Button handlers load the story page,
 * confirm a progress reset, open the rate popup or the privacy link, and Update turns the Escape
 * key into a quit confirmation.
 */
using DG.Tweening;
using SA.IOSNative.NewStore;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class HomePageManager : GamePageManager
{
    public static HomePageManager Instance;
    [Space(10)]
    public Material m_LogoAnimationMat;
    public Material m_StartAnimationMat1;
    public Material m_StartAnimationMat2;

    public Animator logoAnimator;
    public RawImage btnPrivacy;
    public RawImage btnReset;
    public RawImage btnRateUs;
    public RawImage btnPlay;
    public RawImage btnArrow;
    public RawImage btnStore;
    public SpriteRenderer bg;
    public string privacyUrl;

    /// <summary>
    /// These are the material textures from before this page replaced them; OnDisable writes them
    /// back.
    /// </summary>
    Texture m_CachedLogoTex;
    Texture m_CachedStartAnimationTex1;
    Texture m_CachedStartAnimationTex2;

    void Awake()
    {
        Instance = this;
    }

    protected override void Init()
    {
        // The logo stays invisible at scale zero until ShowAnim sets its scale to 100.
        logoAnimator.transform.localScale = Vector3.zero;

        m_CachedLogoTex = m_LogoAnimationMat.mainTexture;
        m_CachedStartAnimationTex1 = m_StartAnimationMat1.mainTexture;
        m_CachedStartAnimationTex2 = m_StartAnimationMat2.mainTexture;

        btnPlay.transform.localScale = Vector3.zero;
        btnArrow.transform.localScale = Vector3.zero;
        // The arrow starts shrunk and turned 90 degrees, so ShowAnim can grow it and rotate it
        // back to zero together.
        btnArrow.transform.localRotation = Quaternion.Euler(0, 0, 90);
        // Touch scaling stays off while the play button is hidden, and is switched on at the end
        // of ShowAnim.
        btnPlay.GetComponent<UITouchScale>().enabled = false;
    }

    protected override void PreLoadComplete()
    {
        base.PreLoadComplete();
        btnPrivacy.texture = loadedTexture2D["HomePage/PRIVACY_POLICY.png"];
        btnReset.texture = loadedTexture2D["HomePage/RESET.png"];
        btnRateUs.texture = loadedTexture2D["HomePage/RATEUS2.png"];
        btnPlay.texture = loadedTexture2D["HomePage/play2.png"];
        btnArrow.texture = loadedTexture2D["HomePage/play3.png"];
        btnStore.texture = loadedTexture2D["HomePage/store.png"];

        bg.sprite = loadedSprite["HomePage/startpage.jpg"];
        m_StartAnimationMat1.mainTexture = loadedTexture2D["HomePage/StartAnimation1.png"];
        m_StartAnimationMat2.mainTexture = loadedTexture2D["HomePage/StartAnimation2.png"];
        m_LogoAnimationMat.mainTexture = loadedTexture2D["HomePage/LogoAnimation.png"];
    }


    protected override void OnLoadingRemoved()
    {
        ModuleManager.Instance.EnterModule("comb1.0_home");
        StartCoroutine(ShowAnim());
    }

    IEnumerator ShowAnim()
    {
        // The logo appears 3 seconds after the loading screen is removed.
        yield return new WaitForSeconds(3);
        AudioManager.Instance.PlayMusic("Home/femalelogo0015");
        logoAnimator.Play("appear");
        // Waiting one frame after Play means the logo only becomes visible once the animator has
        // switched to the appear state.
        yield return new WaitForEndOfFrame();
        logoAnimator.transform.localScale = Vector3.one*100;
        yield return new WaitForSeconds(0.75f);
        AudioManager.Instance.PlaySoundEffect("Home/logohit");
        yield return new WaitForSeconds(1.0f);
        // Yielding on WaitForCompletion holds the coroutine until the play button has fully grown,
        // so the arrow tweens start afterwards.
        yield return btnPlay.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack).WaitForCompletion();
        btnArrow.transform.DOScale(Vector3.one, 0.4f).SetEase(Ease.OutBack);
        btnArrow.transform.DOLocalRotate(Vector3.zero, 0.4f).SetEase(Ease.OutBack);
        btnPlay.GetComponent<UITouchScale>().enabled = true;
    }

    public void OnClickPlay()
    {
        AudioManager.Instance.PlaySoundEffect("Home/femaleplaybutton");
        AudioManager.Instance.PlaySoundEffect("UI/button_common");
        btnPlay.GetComponentInChildren<Particle2DUGUI>().Play();
        Loading.Create("StoryPage", 1.2f);
    }

    public void OnClickReset()
    {
        var alert = ConfirmPopUpController.CreateAlert();
        // The alert is created fresh on each click, so the larger font applies only to this reset
        // prompt.
        alert.txtInfo.fontSize += 5;
        alert.Show("Reset all progress?",(obj) =>
        {
            // Progress is reset only when the callback's flag is true; a cancel does nothing.
            if (obj)
            {
                UnlockManager.instance.ResetMapLevel();
            }
        });
    }

    public void OnClickRateus()
    {
        BasePopUp.Show<RateUsPopUpAuto>("RateUsPopUpAuto");
    }

    public void OnClickPrivacy()
    {
        Application.OpenURL (privacyUrl);
    }

    void OnDisable()
    {
        // Each restore is skipped when the cache was never filled or the material no longer
        // exists.
        if (m_CachedStartAnimationTex1 != null && m_StartAnimationMat1 != null)
            m_StartAnimationMat1.mainTexture = m_CachedStartAnimationTex1;
        if (m_CachedStartAnimationTex2 != null && m_StartAnimationMat2 != null)
            m_StartAnimationMat2.mainTexture = m_CachedStartAnimationTex2;
        if (m_CachedLogoTex != null && m_LogoAnimationMat != null)
            m_LogoAnimationMat.mainTexture = m_CachedLogoTex;
    }

    void Update()
    {
        // Escape is ignored while a loading screen exists or a confirm popup is already open, so
        // at most one quit alert is shown at a time.
        if (Loading.current == null && Input.GetKeyDown(KeyCode.Escape))
        {
            if (ConfirmPopUpController.instance == null)
            {
                var alert = ConfirmPopUpController.CreateAlert();
                alert.Show("Are you sure you want to quit this game?", delegate(bool result)
                {
                    if (result)
                    { 
                        PluginManager.Instance.QuitGame();
                    }
                });
            }
        }
    }
}
