/*
 * Runs a popup in which a two-finger pinch pops a bean. Awake turns multitouch on and registers a
 * close listener that turns it off again. Start places the container at its hidden opening pose,
 * waits for checkViewLoaded to finish preloading, then starts the preload. OnStart then applies
 * the loaded background and finger textures. Update watches two touches and calls PressBean once
 * the pinch closes. PressBean sets m_BeanIsBomb, which stops further input, and PlayBeanBomb plays
 * the effects and closes the popup, counting the bean in a close listener.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections.Generic;
using System.Collections;

public class BeanPopup : BasePopUp {

    [Space]
    public Transform m_Container;
    public Animator m_BeanAnimator;
    public Animator m_FingerAnimator;
    public Image m_Bg;
    public Material m_FingerMat;
    /// <summary>
    /// Holds the material's own texture, saved in OnStart before it is replaced and written back in
    /// OnDisable.
    /// </summary>
    Texture m_CachedFingerTexture;
    [HideInInspector]public Transform m_SelectedBean;
    /// <summary>
    /// Touch positions where the current pinch began; Vector2.zero means no pinch has been captured
    /// yet.
    /// </summary>
    private Vector2 m_StartPosition1, m_StartPosition2;
    /// <summary>
    /// Seconds since the idle finger animation last played; Update replays it once this reaches 5.
    /// </summary>
    private float m_FingerAnimationSpace;

    [HideInInspector]
    public bool m_BeanIsBomb;

   static UnityAction st;

    void Awake()
    {

        Input.multiTouchEnabled = true;

        onCloseEvent.AddListener(() => {
            Input.multiTouchEnabled = false;
        });
    }

    protected override IEnumerator Start()
    {
        // Remembers the container position, disables raycasts on animDisables and places the
        // container off-screen at y 1200 or scaled to zero so the open animation starts from
        // there.
        m_ContainerPos = container.position;

        foreach(Graphic g in animDisables)
        {
            if(g != null)
                g.raycastTarget = false;
        }
        mask.color = new Color(0, 0, 0, 0.5f);

        if (animType == PopUpAnimType.SlideInOut)
            container.anchoredPosition = new Vector2(container.anchoredPosition.x, 1200);
        else
            container.localScale = Vector3.zero;

        if(checkViewLoaded)
        {
            // Polls once per frame; if checkViewLoaded is not assigned, the wait is skipped.
            while(!checkViewLoaded.isPreloaded)
            {
                yield return new WaitForEndOfFrame();
            }
        }

        StartPreLoad();

        Messenger.AddListener("event_unlock_content", OnUnlockContents);
        Messenger.AddListener("event_unlock_level", OnUnlockLevels);
    }

    protected override void OnStart()
    {
        base.OnStart();

        GamePageManager.gamePageInstance.ResetSoundRandCount("default");

        m_Bg.sprite = loadedSprite["Level_FacialCare/BeanPopup/Bg.png"];
        // Must run before the next line, or the material's original texture is lost.
        m_CachedFingerTexture = m_FingerMat.mainTexture;
        m_FingerMat.mainTexture = loadedTexture2D["Level_FacialCare/BeanPopup/Finger.png"];
    }

    protected override void OnShow() {
        base.OnShow();
    }

    void Update()
    {
        

        if (m_BeanIsBomb)
            return;

        if (Input.touchCount > 1)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Began || Input.GetTouch(1).phase == TouchPhase.Began || Input.GetTouch(0).phase == TouchPhase.Moved || Input.GetTouch(1).phase == TouchPhase.Moved)
            {
                // Captured on the first frame with two touches and cleared in the else branch when
                // fewer than two remain, so each new pinch measures from its own start.
                if (m_StartPosition1 == Vector2.zero )
                {
                    m_StartPosition1 = Input.GetTouch(0).position;
                    m_StartPosition2 = Input.GetTouch(1).position;
                }

                Vector2 p1 = Input.GetTouch(0).position;
                Vector2 p2 = Input.GetTouch(1).position;
                // Checked every frame with a began or moved touch.
                if (isPressBeanSuccess(m_StartPosition1, m_StartPosition2, p1, p2))
                {
                    PressBean();
                }

                Debug.Log("start:"+m_StartPosition1+"|"+m_StartPosition2+" current"+p1+"|"+p2);
            }
        }
        else
        {
            m_StartPosition1 = Vector2.zero;
            m_StartPosition2 = Vector2.zero;
        }
        

        // The timer reset in PlayBeanBomb delays this idle replay by a full 5 seconds after a
        // crush.
        if (m_FingerAnimationSpace >= 5)
        {
            m_FingerAnimator.Play("crush 0");
            m_FingerAnimationSpace = 0;
        }
        else
            m_FingerAnimationSpace += Time.deltaTime;
    }

    bool isPressBeanSuccess(Vector2 oP1, Vector2 oP2, Vector2 nP1 ,Vector2 nP2)
    {
        float startTouchLength = Vector2.Distance(oP1, oP2);
        float endTouchLength = Vector2.Distance(nP1, nP2);
        Debug.Log("leng1:"+startTouchLength+" leng2:"+endTouchLength);
        // Succeeds when the fingers are closer than at the start and at most 180 screen pixels
        // apart. For example, a start gap of 400 and a current gap of 170 succeeds, but a current
        // gap of 200 fails.
        if ( endTouchLength < startTouchLength  && endTouchLength <= 180)
        {
            return true;
        }
        return false;
    }

    protected override void OnClose()
    {
        base.OnClose();
    }

    public void PressBean()
    {
        // The block layer stays up until the close listener below removes it.
        BlockLayer.Show("BlockLayer2");
        m_BeanIsBomb = true;
        if(m_SelectedBean != null)
            Destroy(m_SelectedBean.gameObject);    
        StartCoroutine(PlayBeanBomb());
    }

   public IEnumerator PlayBeanBomb()
    {
        m_BeanAnimator.Play("BeanBomb");
        m_FingerAnimator.Play("crush");
        m_FingerAnimationSpace = 0f;

        AudioManager.Instance.PlaySoundEffect("Level_FacialCare/tweezers_pullout", 1f);

        // The counter is only incremented at close, so a value of 1 here means this is the second
        // bean popped.
        if (FacialCarePageManager.Instance.viewController.m_PressedBeanCount == 1)
        {
            AudioManager.Instance.PlaySoundEffect("Level_FacialCare/ow", 1f);
        }

        yield return new WaitForSeconds(0.5f);

        FacialCarePageManager.Instance.quanpingsmallParticle.transform.position = transform.position;
        FacialCarePageManager.Instance.quanpingsmallParticle.Play();
        AudioManager.Instance.PlaySoundEffect("UI/shiny", 1f);

        // The increment is deferred until close. When it reaches s_BeanCount, the STEP_3 flag
        // makes the completion effects and CheckLevelComplete run only once.
        onCloseEvent.AddListener(() =>{
            FacialCarePageManager.Instance.viewController.m_PressedBeanCount++;
            if (FacialCarePageManager.Instance.viewController.m_PressedBeanCount >= FacialCarePageViewController.s_BeanCount && !FacialCarePageManager.Instance.STEP_3)
            {
                FacialCarePageManager.Instance.quanpingParticle.Play();
                FacialCarePageManager.Instance.STEP_3 = true;
                FacialCarePageManager.Instance.CheckLevelComplete(true);
                AudioManager.Instance.PlaySoundEffect("UI/magic", 1f);
            }
            AudioManager.Instance.PlaySoundEffect("Level_FacialCare/itsdone", 1f);
            BlockLayer.Remove();
        });
        Close();
    }

    void OnDisable()
    {
        // Skipped if either reference is gone, for example when the popup is disabled before
        // OnStart cached a texture.
        if(m_CachedFingerTexture && m_FingerMat)
        {
            m_FingerMat.mainTexture = m_CachedFingerTexture;
        }
    }
}
