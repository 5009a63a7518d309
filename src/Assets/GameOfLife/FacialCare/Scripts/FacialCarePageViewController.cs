/*
 * Runs the facial-care scene. Init swaps in loaded sprites and idle-animation textures, and
 * OnDisable restores the textures it cached. Init must run before ShowBella or the eyebrow hover,
 * because both use the animator it looks up. Drag tools call in through hover, complete and back
 * callbacks. When a step finishes, its STEP_n flag on FacialCarePageManager is set once, particles
 * and sounds play, and CheckLevelComplete runs. The eyebrow tool keeps an empty-or-holding state
 * across start-drag, hover and end-drag, while the sliding plate, the cream tips and the
 * m_Container zoom are shared by several steps.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class FacialCarePageViewController : BaseView
{
    [Space]
    public SpriteRenderer bg;
    public Material m_IdleMat1, m_IdleMat2, m_IdleMat3;
    /// <summary>
    /// Original textures of the three idle materials, saved in Init so that OnDisable can put them
    /// back.
    /// </summary>
    Texture m_CachedIdleTexture1, m_CachedIdleTexture2, m_CachedIdleTexture3;

    public Transform bella;
    /// <summary>
    /// Animator on bella's "AnimationRoot" child; it stays null until Init runs.
    /// </summary>
    Animator m_MainRoleAnimator;

    public SpriteRenderer hair;
    public SpriteRenderer backHair;
    public SpriteRenderer faceDiry;
    public Transform waterPrefab;

    public Transform m_MaskeRoot;
    public Transform[] m_Puckers;
    public Transform m_BlackFace, m_WithFace;

    public Transform[] m_Eyebrow;
    public Transform m_Container;
    [HideInInspector]
    public int m_PressedBeanCount = 0;

    public RectTransform m_EyebrowPlate;

    public RenderTexturePainter makeupDirty;

    public FoamTool foamTool;

    public Transform m_CreamTips;
    /// <summary>
    /// Pending position for the cream tips. Vector3.zero means nothing is pending, so a position
    /// exactly at the origin is treated as none.
    /// </summary>
    Vector3 m_CreamTipsPos = Vector3.zero;
    bool m_CreamTipsIsShow;

    int m_TearCount = 0;
    int m_EyeCount = 0;
    int m_EyebrowCount = 0;
    /// <summary>
    /// Counts cream applications and eyebrows cleared; each step completes once its count reaches
    /// 3.
    /// </summary>
    int m_CreamCount = 0;

    public static int s_BeanCount = 3;
    const int TOOL2_STATE_EMPTY = 0;
    const int TOOL2_STATE_HAVEITEM = 1;
    /// <summary>
    /// Eyebrow tool state: TOOL2_STATE_EMPTY or TOOL2_STATE_HAVEITEM while an eyebrow is carried.
    /// </summary>
    int m_Tool2State = TOOL2_STATE_EMPTY;
	
	/// <summary>
	/// Set by OnTool1Complete and checked by CheckTool6Complete, so STEP_1 completes only after the
	/// first tool has finished before the Tool6 pass.
	/// </summary>
	bool m_Tool5Com = false;
	Eyebrow m_CurrentDragEyebrow;
    Transform m_CurrentMask;
    public Transform m_TornMaskTips;
	
    public void Init()
    {
        bg.sprite = BasePageManager.loadedSprite["Level_FacialCare/bg.jpg"];
        faceDiry.sprite = BasePageManager.loadedSprite["Level_FacialCare/facedirty.png"];
        backHair.sprite = BasePageManager.loadedSprite["Level_FacialCare/backhair.png"];

        // Each original texture is cached before being overwritten. Swapping the two lines would
        // cache the new texture, and OnDisable would restore nothing.
        m_CachedIdleTexture1 = m_IdleMat1.mainTexture;
        m_IdleMat1.mainTexture = BasePageManager.loadedTexture2D["Level_FacialCare/IdleAnim1.png"];

        m_CachedIdleTexture2 = m_IdleMat2.mainTexture;
        m_IdleMat2.mainTexture = BasePageManager.loadedTexture2D["Level_FacialCare/IdleAnim2.png"];

        m_CachedIdleTexture3 = m_IdleMat3.mainTexture;
        m_IdleMat3.mainTexture = BasePageManager.loadedTexture2D["Level_FacialCare/IdleAnim3.png"];

        m_MainRoleAnimator = bella.Find("AnimationRoot").GetComponent<Animator>();
    }

    public void ShowBella()
    {
        // Slides to local x 0.95 over 0.4 s, with an overshoot at the end.
        bella.DOLocalMoveX(0.95f, 0.4f).SetEase(Ease.OutBack);
        m_MainRoleAnimator.Play("blink");
    }

    public void OnTool5StartDrag()
    {
        HideCreamTips();
    }

    public void OnTool5Hover(CollisionTriggerTool tool) {
        // The collider that was hit carries a ColliderLink. Its linked object is revealed and
        // scaled to 1, and the collider is destroyed so that spot cannot fire again.
        var link=tool.currentCollider.transform.GetComponent<ColliderLink>();
        link.m_LinkObject.gameObject.SetActive(true);
        link.m_LinkObject.DOScale(new Vector3(1,1,1),0.5f);
        
        AudioManager.Instance.PlaySoundEffect("Level_FacialCare/squeeze");
        Destroy(tool.currentCollider.gameObject);

        // Remembers this spot so a later ShowCreamTips() can point at it.
        SetCreamTips(link.m_LinkObject.position);
    }

    /// <summary>
    /// Every call counts one application. Calls 1 and 2 do nothing. From call 3 on the sound plays
    /// each time, but the flag, particles and face swap happen only while STEP_5 is still false.
    /// </summary>
    public void Tool5CheckComplete()
    {
        m_CreamCount++;
        if (m_CreamCount >= 3)
        {
            AudioManager.Instance.PlaySoundEffect("Common/satisfying");
            if (!FacialCarePageManager.Instance.STEP_5)
            {
                FacialCarePageManager.Instance.quanpingParticle.Play();
                FacialCarePageManager.Instance.STEP_5 = true;
                FacialCarePageManager.Instance.CheckLevelComplete();

                AudioManager.Instance.PlaySoundEffect("UI/magic");

                m_WithFace.gameObject.SetActive(true);
                m_BlackFace.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Unsubscribes itself first so it runs once per subscription. The STEP_1 check keeps
    /// completion to a single time.
    /// </summary>
    void Tool1Back(UGUIDrag drager)
    {
        drager.OnTweenOverAction -= Tool1Back;
        if (!FacialCarePageManager.Instance.STEP_1)
        {
            FacialCarePageManager.Instance.quanpingParticle.Play();
            FacialCarePageManager.Instance.STEP_1 = true;
            FacialCarePageManager.Instance.CheckLevelComplete();
            
			AudioManager.Instance.PlaySoundEffect("UI/magic");
        }
    }

    #region 豆豆 工具三 //吸豆器
    /// <summary>
    /// Shows the bean popup for the hit collider and sends the tool home. Dragging is off during
    /// BackPosition(0) and is turned back on right after.
    /// </summary>
    public void OnTool3Hover(CollisionTriggerTool tool)
    {
        tool.HideDraggingTip();
        FacialCarePageManager.Instance.uiController.ShowBeanPopup(tool.currentCollider.transform);
		tool.SetDragEnable(false);
		tool.drager.BackPosition(0);
        tool.SetDragEnable(true);
    }

    /// <summary>
    /// Same run-once pattern as Tool1Back, for STEP_3.
    /// </summary>
    void OnTool3Back(UGUIDrag drager)
    {
        drager.OnTweenOverAction -= OnTool3Back;

        if (!FacialCarePageManager.Instance.STEP_3)
        {
            FacialCarePageManager.Instance.quanpingParticle.Play();
            FacialCarePageManager.Instance.STEP_3 = true;
            FacialCarePageManager.Instance.CheckLevelComplete();

            AudioManager.Instance.PlaySoundEffect("UI/magic");
            AudioManager.Instance.PlaySoundEffect("lv6/just_go_to_bed");
        }
    }
    #endregion

    #region 洗面奶
    /// <summary>
    /// Locks the tool through both SetDragEnable and drager.enabled. PlayMaskAnim undoes both when
    /// it ends.
    /// </summary>
    public void OnTool4Hover(CollisionTriggerTool tool)
    {
        tool.SetDragEnable(false);
        tool.drager.enabled = false;

        StartCoroutine(PlayMaskAnim(tool));

        AudioManager.Instance.PlaySoundEffect("UI/Click");

        FacialCarePageManager.Instance.uiController.ShowMaskBar();
    }

    /// <summary>
    /// The step flag is set only once the drager's return tween ends. The lambda is never removed,
    /// but the STEP_4 check keeps completion to one time; Plate.OnMaskHover guards the same flag.
    /// </summary>
    public void OnTool4Complete(ScribbleCleanTool tool)
    {
        tool.enabled = false;

        var drager = tool.drager;
        FacialCarePageManager.Instance.togetherParticle.transform.position = faceDiry.transform.position;
        FacialCarePageManager.Instance.togetherParticle.Play();

        AudioManager.Instance.PlaySoundEffect("UI/shiny");

        drager.OnTweenOverAction += (obj) =>
        {
            if (!FacialCarePageManager.Instance.STEP_4)
            {
                FacialCarePageManager.Instance.quanpingParticle.Play();
                FacialCarePageManager.Instance.STEP_4 = true;
                FacialCarePageManager.Instance.CheckLevelComplete();

                AudioManager.Instance.PlaySoundEffect("UI/magic");
            }
        };

        // Removes the dirt painter, so makeupDirty is gone after this.
        Destroy(makeupDirty.gameObject);
    }
    #endregion

    #region 水
    /// <summary>
    /// Timeline: the tool moves to m_MaskeRoot over 0.4 s. Then mask_0 pops from 0.8 to 1 scale
    /// while the tool is parked at (1000,1000), out of view. After another 0.4 s the tool returns
    /// home and is re-enabled.
    /// </summary>
    public IEnumerator PlayMaskAnim(CollisionTriggerTool tool)
    {
        tool.drager.dragTarget.DOMove(m_MaskeRoot.position, 0.4f);
        yield return new WaitForSeconds(0.4f);
        ChangeMask(0);
        m_CurrentMask.localScale = new Vector3(0.8f, 0.8f, 0.8f);
        m_CurrentMask.DOScale(Vector3.one, 0.4f);
        tool.drager.dragTarget.position = new Vector3(1000, 1000, 0);
        yield return new WaitForSeconds(0.4f);
        tool.drager.BackPosition(-1);
        tool.drager.SetDefaultPosition();
        tool.SetDragEnable(true);
        tool.drager.enabled = true;
    }

    //洗面奶工具 
    public void OnTool1Complete(FoamTool tool)
    {
        // Removing before adding means repeated completions never stack the handler twice.
        tool.drager.OnTweenOverAction -= OnTool1Back;
        tool.drager.OnTweenOverAction += OnTool1Back;

        m_Tool5Com = true;
        // Unity's null check skips the fade if the dirt sprite object has been destroyed.
        if(faceDiry){
            faceDiry.DOFade(0,0.5f);
        }

		FacialCarePageManager.Instance.quanpingsmallParticle.transform.position = new Vector3(0.71f,1.7f,0);
        FacialCarePageManager.Instance.quanpingsmallParticle.Play();
        AudioManager.Instance.PlaySoundEffect("UI/shiny");
    }

    /// <summary>
    /// Replaces this tool with its sibling named "Tool6" under the same parent, then shows a hand
    /// tip from that tool toward (0.68, 0.89). A missing "Tool6" makes Find return null and the
    /// next line throw.
    /// </summary>
    void OnTool1Back(UGUIDrag drager)
    {
        drager.OnTweenOverAction -= OnTool1Back;
        GameObject go = drager.transform.parent.Find("Tool6").gameObject;
        go.SetActive(true);
        drager.gameObject.SetActive(false);
        FacialCarePageManager.Instance.uiController.ShowHandTip(go.transform.position, new Vector3(0.68f,0.89f,0), 2);
    }

    /// <summary>
    /// STEP_1 completes only if m_Tool5Com is set and the step is not already done. The foam tool
    /// is reset in every case.
    /// </summary>
    public void CheckTool6Complete()
    {
        if (m_Tool5Com && !FacialCarePageManager.Instance.STEP_1)
        {
            FacialCarePageManager.Instance.quanpingParticle.Play();
            FacialCarePageManager.Instance.STEP_1 = true;
            FacialCarePageManager.Instance.CheckLevelComplete();
        
			AudioManager.Instance.PlaySoundEffect("UI/magic");
            AudioManager.Instance.PlaySoundEffect("Common/perfect");
        }
		foamTool.ResetStatus();
    }

    /// <summary>
    /// Plays feedback, then defers the completion check to OnTool6Back, using the same
    /// remove-then-add pattern to avoid duplicate handlers.
    /// </summary>
    public void OnTool6Complete(FoamCleanTool tool)
    {
        FacialCarePageManager.Instance.quanpingsmallParticle.transform.position = new Vector3(0.71f, 1.7f, 0);
        FacialCarePageManager.Instance.quanpingsmallParticle.Play();
        AudioManager.Instance.PlaySoundEffect("UI/shiny");

        tool.drager.OnTweenOverAction -= OnTool6Back;
        tool.drager.OnTweenOverAction += OnTool6Back;
    }

    void OnTool6Back(UGUIDrag drager)
    {
        drager.OnTweenOverAction -= OnTool6Back;
        CheckTool6Complete();
    }

    #endregion

    #region 眼部护理
    /// <summary>
    /// Opens the tool and subscribes the end-drag handler once, with remove-then-add.
    /// </summary>
    public void OnTool2StartDrag(CollisionTriggerTool tool)
    {
        Animator anim = tool.drager.dragTarget.GetComponent<Animator>();
        anim.Play("EyelashOpen");
        tool.drager.OnEndDragAction -= OnTool2EndDrag;
        tool.drager.OnEndDragAction += OnTool2EndDrag;

        HideCreamTips();
    }

    /// <summary>
    /// If an eyebrow is still held when the drag ends, it was not dropped on the plate, so it goes
    /// back to its place. Otherwise the tool closes. Either way the state ends up empty.
    /// </summary>
    void OnTool2EndDrag(UGUIDrag drager, PointerEventData pointData)
    {
        HidePlate();
        if (m_Tool2State == TOOL2_STATE_HAVEITEM)
        {
            if (m_CurrentDragEyebrow != null)
            {
                m_CurrentDragEyebrow.BackToPosition();
                m_CurrentDragEyebrow = null;
            }
        }
        else
        {
            Animator anim = drager.dragTarget.GetComponent<Animator>();
            anim.Play("EyelashClose");
        }

        m_Tool2State = TOOL2_STATE_EMPTY;
    }

    /// <summary>
    /// While holding an eyebrow, only the plate collider counts: it starts ClearPlate and disables
    /// the tool until that coroutine re-enables it. While empty, any collider with an Eyebrow
    /// component is grabbed.
    /// </summary>
    public void OnTool2Hover(CollisionTriggerTool tool)
    {
        if (m_Tool2State == TOOL2_STATE_HAVEITEM)
        {
            Transform trans = tool.currentCollider.transform;
            if (trans == m_EyebrowPlate)
            {
                m_Tool2State = TOOL2_STATE_EMPTY;
                tool.enabled = false;
                StartCoroutine(ClearPlate(m_CurrentDragEyebrow, tool));
                Animator anim = tool.drager.dragTarget.GetComponent<Animator>();
                anim.Play("EyelashOpen");
                AudioManager.Instance.PlaySoundEffect("Level_FacialCare/mask_pick");
            }
        }
        else
        {
            Eyebrow tmp = tool.currentCollider.GetComponent<Eyebrow>();
            if (tmp != null)
            {
                m_Tool2State = TOOL2_STATE_HAVEITEM;
                tmp.StartDrag(tool.drager.dragTarget);
                ShowPlate();
                Animator anim = tool.drager.dragTarget.GetComponent<Animator>();
                anim.Play("EyelashClose");
                m_CurrentDragEyebrow = tmp;

                m_MainRoleAnimator.Play("pain");

                AudioManager.Instance.PlaySoundEffect("Level_FacialCare/medical_spray_pick");
                AudioManager.Instance.PlaySoundEffect("Level_FacialCare/ouch");
            }
        }
    }

    public void ShowPlate()
    {
        // DOKill stops any running slide, so that show and hide calls made close together do not
        // fight over the position.
        m_EyebrowPlate.DOKill();
        m_EyebrowPlate.DOAnchorPosX(0,0.5f).SetEase(Ease.OutBack);

        AudioManager.Instance.PlaySoundEffect("UI/hd_fx_sys_popup");
    }
    public void HidePlate(bool reset = true)
    {
        m_EyebrowPlate.DOKill();
        // Anchored x 715 parks the plate off to the side; the reset parameter is not read.
        m_EyebrowPlate.DOAnchorPosX(715, 0.5f).SetEase(Ease.OutBack);
    }
    /// <summary>
    /// Timeline: the UI eyebrow moves to the plate centre over 0.4 s, with a spin starting at 0.3
    /// s. At 0.9 s the eyebrow object is destroyed, at 1.5 s the plate hides, and at 1.8 s the UI
    /// copy is destroyed and the tool comes back on. The third cleared eyebrow sets STEP_2.
    /// </summary>
    public IEnumerator ClearPlate(Eyebrow eyebrow, CollisionTriggerTool tool)
    {
        // Reparenting first makes anchored (0,0) mean the plate's centre.
        eyebrow.m_UIDragEyebrow.SetParent(m_EyebrowPlate);
        eyebrow.m_UIDragEyebrow.DOAnchorPos(new Vector2(0, 0), 0.4f).SetEase(Ease.Linear);
        yield return new WaitForSeconds(0.3f);
        eyebrow.m_UIDragEyebrow.DOLocalRotate(new Vector3(0, 0, 360), 0.6f, RotateMode.FastBeyond360).SetEase(Ease.Linear);

        FacialCarePageManager.Instance.quanpingsmallParticle.transform.position = eyebrow.m_UIDragEyebrow.position;
        FacialCarePageManager.Instance.quanpingsmallParticle.Play();
        AudioManager.Instance.PlaySoundEffect("UI/shiny");

        yield return new WaitForSeconds(0.6f);
        Destroy(eyebrow.gameObject);
        yield return new WaitForSeconds(0.6f);
        HidePlate();
        yield return new WaitForSeconds(0.3f);
        Destroy(eyebrow.m_UIDragEyebrow.gameObject);
        tool.enabled = true;
        // Unity's bool check skips colliders that have been destroyed.
        foreach (var col in tool.colliders)
        {
            if (col)
            {
                col.enabled = true;
            }
        }

        m_EyebrowCount++;
        if (m_EyebrowCount >= 3)
        {
            if (!FacialCarePageManager.Instance.STEP_2)
            {
                FacialCarePageManager.Instance.STEP_2 = true;
                FacialCarePageManager.Instance.quanpingParticle.Play();
                FacialCarePageManager.Instance.CheckLevelComplete();

                AudioManager.Instance.PlaySoundEffect("UI/magic");
            }
        }
    }

    /// <summary>
    /// Activates the child named "mask_"+index and hides all the others. If no child matches,
    /// m_CurrentMask keeps its previous value, which is null before the first match.
    /// </summary>
    public void ChangeMask(int index)
    {
        foreach (Transform t in m_MaskeRoot)
        {
            if (t.name.Equals("mask_" + index))
            {
                m_CurrentMask = t;
                t.gameObject.SetActive(true);
                // The same local position ResetMaskPostion snaps back to.
                t.localPosition = new Vector3(0, -0.01f, -0.045f);
            }
            else
            {
                t.gameObject.SetActive(false);
            }
        }

		// Sets the pool of praise sounds, then plays one picked at random.
		GamePageManager.gamePageInstance.SetSounds( new string[] {"Common/great","Common/lovely","Common/nice"} );
        GamePageManager.gamePageInstance.PlayRandomSound("default");
    }

    #endregion

    #region 棒状面膜
    /// <summary>
    /// Feedback and a 1.3x zoom toward (-0.63, 0.54) happen at once. The torn-mask tips and the
    /// plate follow 1 s later through StartTornMask.
    /// </summary>
    public void ConfirmUseMask()
    {
        StartCoroutine(StartTornMask());

        FacialCarePageManager.Instance.uiController.HideSecondBar(false);

        FacialCarePageManager.Instance.quanpingsmallParticle.transform.position = new Vector3(0, 0, 0);
        FacialCarePageManager.Instance.quanpingsmallParticle.Play();

        AudioManager.Instance.PlaySoundEffect("UI/magic");

        HideAllPucker();
        ZoomIn(1.3f, new Vector3(-0.63f, 0.54f, 0), 0.5f);
    }

    public IEnumerator StartTornMask()
    {
        yield return new WaitForSeconds(1);
        m_TornMaskTips.gameObject.SetActive(true);
        ShowPlate();
    }

    public void HideAllPucker()
    {
        foreach (Transform t in m_Puckers)
        {
            t.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// After the drag's tween back ends, the mask snaps to its fixed local position.
    /// Remove-then-add avoids duplicate handlers.
    /// </summary>
    public void OnMaskDragEnd(SpriteDragTool tool)
    {
        tool.m_drag.OnTweenBackAction -= ResetMaskPostion;
        tool.m_drag.OnTweenBackAction += ResetMaskPostion;
    }

    public void ResetMaskPostion(SpriteDrag drag)
    {
        drag.transform.localPosition = new Vector3(0, -0.01f, -0.045f);
    }
    #endregion

    #region CreamTips

    public void SetCreamTips(Vector3 pos)
    {
        m_CreamTipsPos = pos;
    }

    /// <summary>
    /// Shows the tips only when a position is pending.
    /// </summary>
    public void ShowCreamTips()
    {
        if (m_CreamTipsPos == Vector3.zero)
        {
            return;
        }
        ShowCreamTips(m_CreamTipsPos);
    }

    /// <summary>
    /// Does nothing while the tips are already shown. Showing clears the pending position, so each
    /// SetCreamTips gives at most one ShowCreamTips().
    /// </summary>
    public void ShowCreamTips(Vector3 pos)
    {
        if (m_CreamTipsIsShow)
        {
            return;
        }
        m_CreamTipsIsShow = true;
        m_CreamTips.position = pos;
        m_CreamTips.gameObject.SetActive(true);
        m_CreamTips.GetComponent<Animator>().Play("Animation");
        m_CreamTipsPos = Vector3.zero;
    }

    /// <summary>
    /// Clears the shown flag so the next ShowCreamTips can play again.
    /// </summary>
    public void HideCreamTips()
    {
        m_CreamTipsIsShow = false;
        m_CreamTips.gameObject.SetActive(false);
    }

    #endregion


    /// <summary>
    /// Scale and move share the same duration and ease, so they stay in step. ZoomOut reverses this
    /// to scale 1 at the origin over 0.4 s.
    /// </summary>
    public void ZoomIn(float scale, Vector3 endPos, float duration)
    {
        m_Container.DOScale(scale, duration).SetEase(Ease.OutQuart);
        m_Container.DOLocalMove(endPos, duration).SetEase(Ease.OutQuart);
    }

    public void ZoomOut()
    {
        m_Container.DOScale(1, 0.4f).SetEase(Ease.OutQuart);
        m_Container.DOLocalMove(Vector3.zero, 0.4f).SetEase(Ease.OutQuart);
    }

    /// <summary>
    /// The bool checks skip a restore when Init never cached a texture or when the material no
    /// longer exists.
    /// </summary>
    void OnDisable()
    {
        if (m_CachedIdleTexture1 && m_IdleMat1)
        {
            m_IdleMat1.mainTexture = m_CachedIdleTexture1;
        }

        if (m_CachedIdleTexture2 && m_IdleMat2)
        {
            m_IdleMat2.mainTexture = m_CachedIdleTexture2;
        }

        if (m_CachedIdleTexture3 && m_IdleMat3)
        {
            m_IdleMat3.mainTexture = m_CachedIdleTexture3;
        }
    }
}
