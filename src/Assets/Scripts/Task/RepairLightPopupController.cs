/*
 * Runs a light-repair popup as a fixed sequence of steps. OnStart loads the sprites and moves the
 * broken part, step2 and its tip to offset start positions, saving their layout positions as
 * targets. Dragging the broken part onto its trigger swaps part1's sprite and enables step2.
 * Dragging step2 into place calls StartWire. Both wires, then both wire buttons, must be clicked,
 * with m_WireCount counting each pair. Then Lighting fades in the light and Complete closes the
 * popup, notifying viewController on close.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using DG.Tweening;
using System.Collections.Generic;

public class RepairLightPopupController : BasePopUp
{
    public Image bg;
    public Image bg2;
    public Image part1;
    public Image broken;
    public Image brokenTip;
    /// <summary>
    /// Layout position of the broken part, saved in OnStart before it is moved; both the hint tween
    /// and the final snap move to it.
    /// </summary>
    Vector2 m_brokenAnchorPos;
    public RectTransform step2;
    public RectTransform step2up;
    Vector2 m_Step2Pos;
    public Image step2Tip;
    Vector2 m_Step2TipPos;
    public Graphic leftWire;
    public Graphic rightWire;
    public Graphic leftWireBtn;
    public Graphic rightWireBtn;
    public GameObject leftWireTip;
    public GameObject rightWireTip;
    public GameObject leftWireBtnTip;
    public GameObject rightWireBtnTip;
    public Image lighting;

    /// <summary>
    /// Counts completed clicks within the current pair; reset to 0 after the wire pair so the
    /// button pair counts from zero again.
    /// </summary>
    int m_WireCount;

    protected override void OnStart()
    {
        base.OnStart();

        bg.sprite = loadedSprite["Level_CarRepair/lightpopup/bg.png"];
        bg2.sprite = loadedSprite["Level_CarRepair/lightpopup/bg2.png"];
        part1.sprite = loadedSprite["Level_CarRepair/lightpopup/lightbulb_12.png"];
        step2Tip.sprite = loadedSprite["Level_CarRepair/lightpopup/lightbulb_10.png"];
        lighting.sprite = loadedSprite["Level_CarRepair/lightpopup/lightbulb_7.png"];

        m_brokenAnchorPos = broken.rectTransform.anchoredPosition;
        // Both start offset at (150, 20), so the looping tip shows the path from there to the
        // saved position.
        broken.rectTransform.anchoredPosition = new Vector2(150, 20);
        brokenTip.rectTransform.anchoredPosition = new Vector2(150, 20);

        m_Step2Pos = step2.anchoredPosition;
        step2.anchoredPosition = new Vector2(0, 12);
        m_Step2TipPos = step2Tip.rectTransform.anchoredPosition;
        step2Tip.rectTransform.anchoredPosition = new Vector2(79, 83);
    }

    protected override void OnShow()
    {
        base.OnShow();

        StartCoroutine(Init());
    }

    IEnumerator Init()
    {
        yield return new WaitForEndOfFrame();

        brokenTip.gameObject.SetActive(true);
        // SetLoops(-1) repeats forever; each cycle moves the tip from its start to the target and
        // fades it out over 1 second.
        brokenTip.rectTransform.DOAnchorPos(m_brokenAnchorPos, 1f).SetLoops(-1);
        brokenTip.DOFade(0, 1f).SetLoops(-1);
    }

    public void OnBrokenHover (CollisionTriggerTool tool)
    {
        // Removing the trigger collider and disabling the tool stops it from firing again;
        // reparenting to prevParent makes the anchored-position tween relative to the original
        // parent.
        Destroy(tool.currentCollider.gameObject);
        tool.SetDragEnable(false);
        tool.enabled = false;
        tool.drager.dragTarget.transform.SetParent(tool.drager.prevParent);

        tool.drager.dragTarget.DOAnchorPos(m_brokenAnchorPos, 0.5f);
        tool.drager.dragTarget.DOScale(1, 0.5f).OnComplete(() => {

            AudioManager.Instance.PlaySoundEffect("UI/Click", 1f);

            // Only after part1's sprite is replaced is the broken object destroyed and step2 made
            // draggable, with its own looping hint.
            StartCoroutine(LoadSpriteAndReplace("Level_CarRepair/lightpopup/lightbulb_10.png", part1, (obj) =>
            {
                DestroyImmediate(broken.gameObject);

                step2.GetComponent<Graphic>().raycastTarget = true;
                step2.GetComponent<UGUIDrag>().enabled = true;

                step2Tip.gameObject.SetActive(true);
                step2Tip.rectTransform.DOAnchorPos(m_Step2TipPos, 1f).SetLoops(-1);
                step2Tip.DOFade(0, 1f).SetLoops(-1);
            }));
        });

        
    }

    public void OnStep2Hover (CollisionTriggerTool tool)
    {
        Destroy(tool.currentCollider.gameObject);
        tool.SetDragEnable(false);
        tool.enabled = false;
        tool.drager.dragTarget.transform.SetParent(tool.drager.prevParent);

        tool.drager.dragTarget.DOScale(1, 0.5f);
        // First moves to step2up's world position, then eases to the saved layout position, then
        // removes the drag components so step2 stays put before the wire step begins.
        tool.drager.dragTarget.DOMove(step2up.position, 0.5f).OnComplete(() => {

            AudioManager.Instance.PlaySoundEffect("UI/Click", 1f);
            AudioManager.Instance.PlaySoundEffect("Level_CarRepair/male_nice", 1f);

            tool.drager.dragTarget.DOAnchorPos(m_Step2Pos, 1f).OnComplete(()=> {
                Destroy(tool.drager);
                Destroy(tool);
                StartWire();
            });
        });
    }

    void StartWire()
    {
        leftWireTip.SetActive(true);
        rightWireTip.SetActive(true);

        leftWire.raycastTarget = true;
        rightWire.raycastTarget = true;
    }

    public void OnClickLeftWire(RectTransform trans)
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_common", 1f);
        // Turning off raycasts allows one click per wire.
        trans.GetComponent<Graphic>().raycastTarget = false;
        Destroy(leftWireTip.gameObject);
        trans.DOAnchorPos(new Vector2(-237f, -59), 0.5f).OnComplete(()=>
        {

            AudioManager.Instance.PlaySoundEffect("Level_CarRepair/Welding", 1f);

            m_WireCount++;

            // When the second wire lands, the counter resets and both wire buttons become
            // clickable.
            if (m_WireCount == 2)
            {
                m_WireCount = 0;
                leftWireBtnTip.SetActive(true);
                rightWireBtnTip.SetActive(true);

                leftWireBtn.raycastTarget = true;
                rightWireBtn.raycastTarget = true;
            }

            leftWireBtn.GetComponentInChildren<ParticleSystem>().Play();
        });
    }

    public void OnClickRightWire(RectTransform trans)
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_common", 1f);
        trans.GetComponent<Graphic>().raycastTarget = false;
        Destroy(rightWireTip.gameObject);
        trans.DOAnchorPos(new Vector2(-19, -28), 0.5f).OnComplete(()=>
        {

            AudioManager.Instance.PlaySoundEffect("Level_CarRepair/Welding", 1f);
            m_WireCount++;

            if (m_WireCount == 2)
            {
                m_WireCount = 0;
                leftWireBtnTip.SetActive(true);
                rightWireBtnTip.SetActive(true);

                leftWireBtn.raycastTarget = true;
                rightWireBtn.raycastTarget = true;
            }

            rightWireBtn.GetComponentInChildren<ParticleSystem>().Play();
        });
    }

    public void OnClickLeftWireBtn(RectTransform trans)
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_common", 1f);
        trans.GetComponent<Image>().raycastTarget = false;
        trans.GetComponent<Image>().color = Color.gray;
        Destroy(leftWireBtnTip.gameObject);
        // Second pair: the button clicks reuse the same counter, and the second button triggers
        // Lighting.
        m_WireCount++;

        if (m_WireCount == 2)
        {
            m_WireCount = 0;
            Lighting();
        }
    }

    public void OnClickRightWireBtn(RectTransform trans)
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_common", 1f);
        trans.GetComponent<Image>().raycastTarget = false;
        trans.GetComponent<Image>().color = Color.gray;
        Destroy(rightWireBtnTip.gameObject);
        m_WireCount++;

        if (m_WireCount == 2)
        {
            Lighting();
        }
    }

    void Lighting()
    {
        // Input stays blocked through the fade and until Complete removes the layer.
        BlockLayer.Show("BlockLayer2");
        lighting.DOFade(1, 1f).OnComplete(()=> {
            StartCoroutine(Complete());
        });
    }

    IEnumerator Complete()
    {
        yield return new WaitForSeconds(0.5f);

        // Effect plays at world position (0, 0.5, 0).
        CarRepairManager.Instance.quanpingsmallParticle.transform.position = Vector3.up * 0.5f;
        CarRepairManager.Instance.quanpingsmallParticle.Play();
        AudioManager.Instance.PlaySoundEffect("UI/theStarsFlash", 1f);
        yield return new WaitForSeconds(1.5f);
        BlockLayer.Remove();
        // The callback runs only once the popup has finished closing.
        onCloseEvent.AddListener(()=> {
            CarRepairManager.Instance.viewController.OnLightComplete();
        });
        Close();
    }

    protected override void OnDestroy()
    {
        // part1's current sprite and its texture are destroyed with the popup when both exist.
        if(part1 && part1.sprite)
        {
            DestroyImmediate(part1.sprite.texture);
            DestroyImmediate(part1.sprite);
        }
        base.OnDestroy();
    }
}
