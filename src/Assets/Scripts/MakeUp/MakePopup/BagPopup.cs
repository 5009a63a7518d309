/*
 * Runs a drag-to-slot popup. OnStart loads each Chip's sprite into its image and into the
 * same-named copy under m_Parts. OnShow starts a looping hand tip after 0.3 s. Each part that
 * reaches a target animates into place and counts, and once all m_Chilps have arrived, Complete
 * closes the popup and calls BagComplete.
 */
using DG.Tweening;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Pairs a loaded-sprite key with the Image that shows it.
/// </summary>
[System.Serializable]
public class Chip
{
    public string m_ImageName;
    public Image m_Chilp;
}

public class BagPopup : BasePopUp
{
    [Space]
    public Transform m_TargetPoints;
    public Transform m_Parts;
    public Chip[] m_Chilps;
    [HideInInspector]
    public Chip[] m_ClipTargets;
    public Image m_Bg;
    public Transform m_Basket;
    public Transform m_Bag;
    List<Transform> m_Childs = new List<Transform>();
    int m_Count = 0;

    public RectTransform handTip;

    protected override void OnStart()
    {
        base.OnStart();
        for (int i = 0; i < m_Chilps.Length; i++)
        {
            m_Chilps[i].m_Chilp.sprite = loadedSprite[m_Chilps[i].m_ImageName];
            m_Chilps[i].m_Chilp.SetNativeSize();

            // m_Parts must have a child named like the chip image's object; otherwise Find returns
            // null and this line throws.
            Image p = (m_Parts.Find(m_Chilps[i].m_Chilp.transform.name)).GetComponent<Image>();
            p.sprite = loadedSprite[m_Chilps[i].m_ImageName];
            p.SetNativeSize();
        }

        m_Bg.sprite = loadedSprite["Level_Makeup/BagPopup/Bg.png"];
        m_Basket.GetComponent<Image>().sprite = loadedSprite["Level_Makeup/BagPopup/Basket.png"];
        m_Bag.GetComponent<Image>().sprite = loadedSprite["Level_Makeup/BagPopup/Bag.png"];
    }

    protected override void OnShow()
    {
        base.OnShow();
        StartCoroutine(Init());
    }

    IEnumerator Init()
    {
        yield return new WaitForSeconds(0.3f);
        if(handTip){
            handTip.gameObject.SetActive(true);
            // SetLoops(-1) repeats the move without end.
            handTip.DOAnchorPos(new Vector2(-84.0f, -233.0f), 2f).SetLoops(-1);
        }
    }

    /// <summary>
    /// Timeline: the part spins to the target's rotation plus 720 degrees over 1.5 s and grows to
    /// 1.2 at 0.5 s. From 1 s it shrinks toward 0.8 and moves onto the target in 0.4 s. The
    /// collider, drager and tool are destroyed at once so the part cannot be grabbed again, while
    /// its tweens keep running.
    /// </summary>
    public void OnPartHover(CollisionTriggerTool tool)
    {
		Transform part = tool.transform;
        Transform dest = tool.currentCollider.transform;
        
        part.DOLocalRotate(dest.localEulerAngles + new Vector3(0, 0, 720), 1.5f, RotateMode.FastBeyond360);
        part.DOScale(Vector3.one * 1.2f, 0.5f).SetDelay(0.5f);
		AudioManager.Instance.PlaySoundEffect("UI/Click");
        part.DOScale(Vector3.one * 0.8f, 1.5f).SetDelay(1).SetEase(Ease.InBack);
        part.DOMove(dest.position, 0.4f).SetEase(Ease.InOutQuart).SetDelay(1).OnComplete(() =>
        {
			MakeupPageManager.Instance.togetherParticle.transform.position = dest.position ;
            MakeupPageManager.Instance.togetherParticle.Play();
            AudioManager.Instance.PlaySoundEffect("UI/shiny");

			m_Count++ ;
            // Equality fires once, on the last part. With 3 chips, the third arrival starts
            // Complete.
            if(m_Count == m_Chilps.Length) {
                AudioManager.Instance.PlaySoundEffect("Level_Makeup/timetoparty");
                BlockLayer.Show("BlockLayer2");
                StartCoroutine(Complete());
            }
            // Parks the part under the target point that has its name.
            Transform trans = m_TargetPoints.Find(part.name);
            part.SetParent(trans);
        });
        Destroy(tool.currentCollider);
        Destroy(tool.drager);
        Destroy(tool);
    }

    IEnumerator Complete()
    {
        yield return new WaitForSeconds(1);
        MakeupPageManager.Instance.quanpingsmallParticle.transform.position = Vector3.up;
        MakeupPageManager.Instance.quanpingsmallParticle.Play();
        AudioManager.Instance.PlaySoundEffect("UI/theStarsFlash");

        yield return new WaitForSeconds(1.5f);
        BlockLayer.Remove();
        // BagComplete is added only on this completion path, just before Close.
        onCloseEvent.AddListener(() => { MakeupPageManager.Instance.gameViewController.BagComplete(); });
        Close();
    }

    /// <summary>
    /// Kills tweens on every child, inactive ones included, and stops coroutines, so a pending
    /// Complete cannot run after a manual close.
    /// </summary>
    public void ClosePopup()
    {
        foreach (var t in GetComponentsInChildren<Transform>(true))
            t.DOKill();
        StopAllCoroutines();
        Close();
    }

    public void ShakeBasket()
    {
        m_Basket.DOShakePosition(0.5f, 10, 20, 90, false);
    }

    public void ShakeBag()
    {
        m_Bag.DOShakePosition(0.5f, 10, 20, 90, false);
    }
}
