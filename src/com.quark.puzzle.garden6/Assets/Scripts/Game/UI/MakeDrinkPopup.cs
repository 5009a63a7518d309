/*
 * LoopView is a horizontal carousel of Content's children. Dragging shifts every child by the
 * pointer delta and moves the item leaving one end to the other end. After release, Update nudges
 * the items until one lines up with the slot grid. Clicking an item outside the slot at
 * x=ItemWidth+ItemSpace scrolls the carousel one step toward it. MakeDrinkPopup uses the carousel
 * to pour up to three colours into the WaterSprite layers in order. After the third pour it
 * animates the straw, closes, and passes the chosen colour indices to the party view controller.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class LoopView : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public string DragSound;
    public Transform Content;
    float fixDis;//待修正距离
    public float FixMoveSpeed = 10;//奖项平滑移动到空格的速度

    /// <summary>
    /// Items sit ItemWidth+ItemSpace apart; wrapped items are placed at that spacing.
    /// </summary>
    public float ItemWidth;
    public float ItemSpace;

    private Vector2 DragStart;

    bool IsNeedFix;

    [HideInInspector]
    public Transform CurrentItem;

    public bool CanDrag = true;

    public GameObject Tips;

    /// <summary>
    /// Works out the distance to the nearest slot from the first item's x. With ItemWidth 200,
    /// ItemSpace 20 and x=-330: 330%200=130, 130-20=110, and 110&gt;100 gives -(200-110)=-90.
    /// </summary>
    public void OnEndDrag(PointerEventData eventData)
    {
        if (CanDrag == false)
        {
            return;
        }
        Transform first = Content.GetChild(0);

        float pos = Mathf.Abs(first.localPosition.x) % ItemWidth - ItemSpace;

        if (pos > ItemWidth / 2)
        {
            pos = -(ItemWidth - pos);
        }

        fixDis = pos;
        if (Mathf.Abs(fixDis) > 0.1)//当离开屏幕时如果待修正距离大于0则需要修正位置
        {
            IsNeedFix = true;
        }
        else
        {
            IsNeedFix = false;
        }
        fixDis = fixDis / Mathf.Abs(fixDis);//除以绝对值得到偏移量的正负，取修正时方向
    }

    /// <summary>
    /// Does the same as OnEndDrag but keeps the raw distance. Update calls it every correction
    /// frame, so after the first frame the step is proportional to the remaining distance instead
    /// of ±1. Correction stops within 0.1.
    /// </summary>
    void CheckPos()
    {
        Transform first = Content.GetChild(0);

        float pos = Mathf.Abs(first.localPosition.x) % ItemWidth - ItemSpace;

        if (pos > ItemWidth / 2)
        {
            pos = -(ItemWidth - pos);
        }
        fixDis = pos;
        if (Mathf.Abs(fixDis) > 0.1)//当离开屏幕时如果待修正距离大于0则需要修正位置
        {
            IsNeedFix = true;
        }
        else
        {
            IsNeedFix = false;
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (CanDrag == false)
        {
            return;
        }
        // DragStart is reset after each event, so offset_x is the movement since the previous drag
        // event.
        float offset_x = eventData.position.x - DragStart.x;

        RefreshItemPos(offset_x);

        // A leftward drag can push the first item out; a rightward drag can push the last item
        // out.
        if (offset_x < 0)
        {
            CheckFirstItem();
        }
        else
        {
            CheckLastItem();
        }

        DragStart = eventData.position;
        AudioManager.Instance.PlayMusic(DragSound);
    }

    void CheckFirstItem()
    {
        Transform first = Content.transform.GetChild(0);//拖拽到屏幕完全外面后取出第一个UI进行偏移，将其放到最后一个UI后面
        // With ItemWidth 200, the first item wraps once x < -300.
        if (first.localPosition.x < -(ItemWidth * 2 - ItemWidth / 2))
        {
            Vector3 pos = first.localPosition;

            pos.x = Content.transform.GetChild(Content.childCount - 1).localPosition.x + ItemSpace + ItemWidth;

            first.localPosition = pos;
            first.SetAsLastSibling();
        }
    }

    void CheckLastItem()
    {
        Transform last = Content.transform.GetChild(Content.childCount - 1);//反向拖拽时从最后一个UI偏移并放到第一个UI前面
        // With ItemWidth 200, the last item wraps once x > 900.
        if (last.localPosition.x > ItemWidth * 4 + ItemWidth / 2)
        {
            Vector3 pos = last.localPosition;
            pos.x = Content.transform.GetChild(0).localPosition.x - ItemSpace - ItemWidth;
            last.localPosition = pos;

            last.SetAsFirstSibling();
        }
    }

    void RefreshItemPos(float delx)
    {
        for (int i = 0; i < Content.childCount; i++)//根据拖拽整体偏移
        {
            Transform item = Content.transform.GetChild(i);
            Vector3 pos = item.localPosition;
            pos.x = pos.x + delx;
            item.localPosition = pos;
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        // Tips is hidden even when dragging is disabled.
        Tips.SetActive(false);
        if (CanDrag == false)
        {
            return;
        }
        DragStart = eventData.position;//记录开始拖拽屏幕X的值，不对其他轴进行计算
    }

    public void EnableItem(bool enable)
    {
        for (int i = 0; i < Content.childCount; i++)
        {
            // Each child is expected to hold a ToolIconButton somewhere below it.
            Content.GetChild(i).GetComponentInChildren<ToolIconButton>().enabled = enable;
        }
    }

    public bool OnClickPositionCheck(Transform trans)
    {
        // The selection slot is at x=ItemWidth+ItemSpace; within 5 units counts as a hit.
        if (Mathf.Abs(trans.localPosition.x - (ItemWidth + ItemSpace)) < 5)
        {
            return true;
        }
        else
        {
            // Otherwise items and dragging are locked, and the carousel scrolls one step. It
            // scrolls right when the item is left of the slot and left when it is right of it. The
            // caller gets false, so the click does not select.
            EnableItem(false);
            CanDrag = false;
            if (trans.localPosition.x < ItemWidth + ItemSpace)
            {
                MoveDirect = 1;
            }
            else
            {
                MoveDirect = -1;
            }
            IsClickMove = true;
            return false;
        }
    }

    /// <summary>
    /// SmoothDamp state: currentValue goes from 0 to ItemWidth+ItemSpace, and lastValue holds the
    /// previous frame's value for per-frame deltas.
    /// </summary>
    int MoveDirect = 1;
    bool IsClickMove = false;
    float smoothTime = 0.3f;
    float smoothVelocity;
    float currentValue;
    float lastValue;
    private void Start()
    {
        // Items stay disabled until the intro swing in PlayItemMoveDelay ends.
        EnableItem(false);
        StartCoroutine(PlayItemMoveDelay());
        CurrentItem = Content.GetChild(1);
    }

    IEnumerator PlayItemMoveDelay()
    {
        yield return new WaitForSeconds(1);
        var pos = Content.localPosition;
        Content.localPosition = pos;
        // After 1s, Content swings toward -550 and then back to 0. Tips and the items are enabled
        // when it returns.
        Content.DOLocalMoveX(-550, 1.5f).SetEase(Ease.OutBack);
        yield return new WaitForSeconds(1);
        Content.DOKill();
        Content.DOLocalMoveX(0, 1.5f).SetEase(Ease.OutBack).OnComplete(() =>
         {
             Tips.gameObject.SetActive(true);
             EnableItem(true);
         });
    }

    void Update()
    {
        if (IsNeedFix)//惯性停止后根据待修正距离修正位置
        {
            for (int i = 0; i < Content.childCount; i++)
            {
                float temp = Time.deltaTime * FixMoveSpeed * fixDis;
                Transform item = Content.transform.GetChild(i);

                Vector3 pos = item.localPosition;
                pos.x = pos.x + temp;
                item.localPosition = pos;
            }

            CheckPos();
        }

        if (IsClickMove)
        {
            // Eases currentValue toward one full step in about 0.3s. Each frame, the items shift
            // by the increment in MoveDirect's direction.
            currentValue = Mathf.SmoothDamp(currentValue, ItemWidth + ItemSpace, ref smoothVelocity, smoothTime);

            float temp = MoveDirect * (currentValue - lastValue);

            // Within 1 unit of the step, the scroll ends, input is restored, and CheckPos snaps
            // any remainder. The items still get this frame's shift.
            if (Mathf.Abs(currentValue - ItemSpace - ItemWidth) < 1)
            {
                IsClickMove = false;
                currentValue = 0;
                lastValue = 0;
                EnableItem(true);
                CanDrag = true;
                CheckPos();
            }

            for (int i = 0; i < Content.childCount; i++)//根据拖拽整体偏移
            {
                Transform item = Content.transform.GetChild(i);

                Vector3 pos = item.localPosition;
                pos.x += temp;
                item.localPosition = pos;
            }
            lastValue = currentValue;

            // Wrapping follows the scroll direction, as in OnDrag.
            if (MoveDirect > 0)
            {
                CheckLastItem();
            }
            else
            {
                CheckFirstItem();
            }
        }
    }
}

public class MakeDrinkPopup : BasePopUp
{
    public LoopView loopView;

    /// <summary>
    /// Drink layers filled in order. WaterIndex is the next one, and m_ColorIndex keeps each
    /// layer's colour (-1 means not poured).
    /// </summary>
    public Image[] WaterSprite;
    int WaterIndex = 0;

    public Transform DropWaterAnimNode;

    Vector3 DropWaterStartPos;

    public Transform      Cup;
    public string[]  Sounds;

    public GameObject Tips;
    int SelectTime = 0;

    Transform CurrentClick;

    public Image Bg;
    public Image[] DrinkBg;

    int[] m_ColorIndex = new int[] { -1, -1, -1 };

    public List<ToolIconButton> m_IconButtonList;
    protected override IEnumerator Start()
    {
        // The stream's start position is recorded so each pour restarts from it.
        DropWaterStartPos = DropWaterAnimNode.localPosition;
        return base.Start();
    }

    protected override void OnStart()
    {
        base.OnStart();

        Bg.sprite = loadedSprite["Level_Party/MakeDrinkPopup/bg_5_1.jpg"];

        for (int i = 0; i < DrinkBg.Length; i++)
        {
            // DrinkBg[i] uses external_(i+1); sprites come from loadedSprite keyed by path.
            DrinkBg[i].sprite = loadedSprite["Level_Party/MakeDrinkPopup/external_" + (i + 1) + ".png"];
        }
    }

    void Update()
    {

    }

    public void OnClickWaterOpen(Transform obj)
    {
        Tips.SetActive(false);
        AudioManager.Instance.PlaySoundEffect("UI/button36");

        SelectTime++;

        if (SelectTime % 2 == 0)
        {
            // On every second click, one of the first three Sounds plays; Random.Range with ints
            // excludes 3.
            AudioManager.Instance.PlaySoundEffect(Sounds[Random.Range(0, 3)]);
        }
        // The colour comes from the number after '_' in the name, minus 1: "Item_3" gives 2.
        int colorIndex = int.Parse(obj.gameObject.name.Split('_')[1]) - 1;

        // After three pours, clicks only play sounds.
        if (WaterIndex > 2) return;

        if (loopView.OnClickPositionCheck(obj))
        {
            CurrentClick = obj;
            loopView.EnableItem(false);
            // Each colour has three shades at colorIndex*3+layer. The stream uses shade 0; for
            // example, colour 2 on layer 1 uses entry 7.
            DropWaterAnimNode.GetComponent<Image>().color = PartyDecoaManager.Instance.viewController.m_DrinkColors[colorIndex * 3];
            WaterSprite[WaterIndex].color = PartyDecoaManager.Instance.viewController.m_DrinkColors[colorIndex * 3+WaterIndex];
            StartCoroutine(PlayWaterAnim(colorIndex));
        }
    }

    float PastTime;
    IEnumerator PlayWaterAnim(int index)
    {
        // The carousel and the clicked button stay locked until the pour's completion callback.
        loopView.CanDrag = false;
        CurrentClick.GetComponentInChildren<ToolIconButton>().enabled = false;
        PastTime = 0;
        DropWaterAnimNode.localPosition = DropWaterStartPos;
        DropWaterAnimNode.localScale = new Vector3(0.8f, 0, 1);
        DropWaterAnimNode.gameObject.SetActive(true);
        DropWaterAnimNode.DOScaleY(1, 1);
        AudioManager.Instance.PlaySoundEffect("Level_Party/drink_use");
        yield return new WaitForSeconds(0.7f);

        while (true)
        {
            // The layer's fill rises by 0.1 every 0.1s, so it is full after about 1s.
            PastTime += 0.1f;

            if (WaterSprite[WaterIndex].fillAmount >= 1)
            {
                break;
            }
            else
            {
                WaterSprite[WaterIndex].fillAmount = PastTime;
            }

            yield return new WaitForSeconds(0.1f);
        }

        // The stream shrinks and drops out over 0.1s before the layer's colour is recorded.
        DropWaterAnimNode.DOScaleY(0, 0.1f);
        DropWaterAnimNode.DOLocalMoveY(-120, 0.1f).OnComplete(() =>
        {
            DropWaterAnimNode.gameObject.SetActive(false);
            m_ColorIndex[WaterIndex] = index;
            // Complete is called on the third layer, before WaterIndex reaches 3, which blocks
            // further pours.
            if (WaterIndex == 2)
            {
                Complete(m_ColorIndex);                
            }
            WaterIndex++;
            loopView.CanDrag = true;
            loopView.EnableItem(true);
        });
    }

    void Complete(int[] colorIndex)
    {
        // The straw drops in and then settles into the cup before the popup closes.
        Cup.Find("Straw").gameObject.SetActive(true);

        Cup.Find("Straw").DOLocalMove(new Vector3(20, 149, 0), 0.6f).SetEase(Ease.OutBack).OnComplete(() =>
        {
            AudioManager.Instance.PlaySoundEffect("Level_Party/drink_pick");
            Cup.Find("Straw").DOLocalMove(new Vector3(23, 33, 0), 0.7f).SetEase(Ease.InOutBack).OnComplete(() =>
            {
                // The listener is added before Close. It shows the drink on the party view, and
                // the STEP_3 flag makes the celebration and level check run only once.
                onCloseEvent.AddListener(() =>
                    {
                        PartyDecoaManager.Instance.viewController.ShowDrinkDecorate(colorIndex);
                        if (!PartyDecoaManager.Instance.STEP_3)
                        {
                            PartyDecoaManager.Instance.quanpingParticle.Play();
                            PartyDecoaManager.Instance.STEP_3 = true;
                            PartyDecoaManager.Instance.CheckLevelComplete(true);
                            AudioManager.Instance.PlaySoundEffect("UI/magic", 1.0f, 0.0f);
                        }
                    });

                Close();
            });
        });
    }

    public override void Close()
    {
        base.Close();
    }

    protected override void OnUnlockContents()
    {
        // Unlocks every button in m_IconButtonList.
        foreach (var button in m_IconButtonList)
        {
            button.Unlock();
        }
    }
}
