/*
 * Runs the repair page's UI layer. Awake hides the tool bars. ShowUI slides the first bar in, then
 * its items one by one, then the corner buttons. ShowSecondBar moves one content panel into the
 * second bar's scroll content while the first bar slides out. The three popup methods animate a
 * dragged tool, send it back, and open a popup from a one-shot handler when the drag's back-tween
 * ends. BlockLayer.Show is paired with a BlockLayer.Remove in a coroutine step, a completion
 * callback or one of those handlers.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class CarRepairUIController : MonoBehaviour
{
	[SerializeField]
	public RectTransform btnHome;
	[SerializeField]
	public RectTransform btnStore;
	[SerializeField]
	public RectTransform btnMoregame;
	[SerializeField]
	public RectTransform btnProgress;
	[SerializeField]
	public RectTransform firstBar;
	[SerializeField]
	public RectTransform secondBar;
	/// <summary>
	/// Resolved once in Awake. ShowSecondBar parks its first child before adding a new panel.
	/// </summary>
	RectTransform m_SecondContent;
	[SerializeField]
	public RectTransform repairColorIcons;
	[SerializeField]
	public Image m_WhiteMask;

	void Awake()
	{
		firstBar.gameObject.SetActive(false);
		secondBar.gameObject.SetActive(false);
		repairColorIcons.gameObject.SetActive(false);
		// The path is relative to secondBar, and ShowSecondBar and ClearSecondBarContent both use
		// the transform found here.
		m_SecondContent = secondBar.Find("ScrollBar/Viewport/Content") as RectTransform;
	}

	public void UnlockDecoras()
	{
		UnlockIcons(repairColorIcons);
	}

	void UnlockIcons(Transform icons)
	{
		// The Unity object check is false for both null and destroyed transforms. Passing true
		// includes inactive icons, which matters because repairColorIcons is deactivated in Awake.
		if (icons)
			foreach (var i in icons.GetComponentsInChildren<ToolIconButton>(true))
				i.Unlock(false);
	}

	public void UnlockLevels()
	{
		// Inactive children are included because firstBar starts hidden. Only tools whose
		// iapShopType is Full_Level are unlocked.
		foreach (var i in firstBar.GetComponentsInChildren<BaseTool>(true))
		{
			if (i.iapShopType == IapPopUp.IapShopType.Full_Level)
			{
				i.Unlock();
			}
		}
	}

	public void Init()
	{

	}

	public IEnumerator ShowUI()
	{
		BlockLayer.Show("BlockLayer2");
		firstBar.gameObject.SetActive(true);
		// Children at indices 1 to 6 are pushed 200 units left so they can slide back after the
		// bar arrives; index 0 stays put. For example, a child at x=30 moves to -170 and is later
		// tweened back to 30.
		for (int i = 1; i < firstBar.childCount && i < 7; i++)
		{
			var child = (firstBar.GetChild(i) as RectTransform);
			var pos = child.anchoredPosition;
			pos.x -= 200;
			child.anchoredPosition = pos;
		}
		yield return new WaitForSeconds(0.1f);
		AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 0);
		// Waits for the bar's own slide to finish before the items start moving.
		yield return firstBar.DOAnchorPosX(85, 0.4f).SetEase(Ease.OutBack).WaitForCompletion();
		yield return new WaitForSeconds(0.05f);
		for (int i = 1; i < firstBar.childCount && i < 7; i++)
		{
			var child = (firstBar.GetChild(i) as RectTransform);
			child.DOAnchorPosX(child.anchoredPosition.x + 200, 0.25f).SetEase(Ease.OutBack);
			// Staggers the items by 0.1 s each, with one button sound per item.
			yield return new WaitForSeconds(0.1f);
			AudioManager.Instance.PlaySoundEffect("UI/button_common", 1, 0);
		}
		// This runs after only 0.1 s of the last item's 0.25 s tween, so that tween is still
		// moving here.
		BlockLayer.Remove();

		yield return new WaitForSeconds(0.25f);
		AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 0);
		// The buttons drop in with delays of 0, 0.1 and 0.2 s, then the progress button at 0.5 s.
		// The last argument of the sounds matches the 0.2 and 0.5 delays.
		btnStore.DOAnchorPosY(-60, 0.2f).SetEase(Ease.OutBack);
		btnHome.DOAnchorPosY(-60, 0.2f).SetEase(Ease.OutBack).SetDelay(0.1f);
		btnMoregame.DOAnchorPosY(-170, 0.2f).SetEase(Ease.OutBack).SetDelay(0.2f);
		AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 0.2f);
		btnProgress.DOAnchorPosX(-88, 0.2f).SetEase(Ease.OutBack).SetDelay(0.5f);
		AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 0.5f);
	}

	public void HideFirstBar()
	{
		// Kills any running tween on firstBar, such as ShowUI's slide-in, so the two moves do not
		// compete.
		firstBar.DOKill();
		AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 0f);
		firstBar.DOAnchorPosX(-90, 0.4f).SetEase(Ease.InBack).OnComplete(() =>
		{
			firstBar.gameObject.SetActive(false);
		});
	}

	public void ShowChecklistPopup(Transform btn)
	{
		BasePopUp.Show<CheckListPopup>("RepairCheckListPopup",btn);
	}

	public void ShowProgressChangeAnim()
	{
		btnProgress.DOKill();

		// FastBeyond360 turns the button a full circle instead of treating 360 as no change. The
		// completion resets the rotation to identity.
		btnProgress.DOLocalRotate(new Vector3(0, 0, 360), 1, RotateMode.FastBeyond360)
		.SetEase(Ease.InOutQuart)
		.OnComplete(() =>
		{
			btnProgress.localRotation = Quaternion.identity;
		});
	}

	/// <summary>
	/// Timeline: the first bar exits from 0.4 to 0.8 s, and the second bar enters from 1.0 to 1.4 s
	/// and then removes the block. The panel scrolls into place from 1.4 to 2.15 s.
	/// </summary>
	public void ShowSecondBar(RectTransform bar)
	{
		BlockLayer.Show("BlockLayer2");
		ClearSecondBarContent();
		firstBar.DOKill();
		AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 0.4f);
		firstBar.DOAnchorPosX(-90, 0.4f).SetDelay(0.4f).SetEase(Ease.InBack).OnComplete(() =>
		{
			firstBar.gameObject.SetActive(false);
		});

		secondBar.gameObject.SetActive(true);

		bar.gameObject.SetActive(true);
		bar.SetParent(m_SecondContent);
		bar.localScale = Vector3.one;
		// The panel starts half its height up and is tweened to y=0 below. For example, a panel
		// 600 high starts at y=300. The content height is set to the panel height so the scroll
		// area fits it.
		bar.anchoredPosition = new Vector2(0, bar.sizeDelta.y * 0.5f);
		m_SecondContent.sizeDelta = new Vector2(m_SecondContent.sizeDelta.x, bar.sizeDelta.y);
		m_SecondContent.anchoredPosition = Vector2.zero;

		// Stops an earlier move on secondBar, such as HideSecondBar's slide-out, whose completion
		// would otherwise deactivate the bar mid-entry.
		secondBar.DOKill();
		AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 1f);
		secondBar.DOAnchorPosX(85, 0.4f).SetDelay(1f).SetEase(Ease.OutBack).OnComplete(() =>
		{
			BlockLayer.Remove();
		});

		bar.DOKill();
		bar.DOAnchorPosY(0, 0.75f).SetDelay(1.4f).SetEase(Ease.InOutSine);
	}

	public void HideSecondBar()
	{
		BlockLayer.Show("BlockLayer2");
		secondBar.DOKill();
		AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 0.4f);
		secondBar.DOAnchorPosX(-120, 0.4f).SetDelay(0.4f).SetEase(Ease.InBack).OnComplete(() =>
		{
			secondBar.gameObject.SetActive(false);
			BlockLayer.Remove();
		});
	}

	/// <summary>
	/// Only child 0 is moved back under this controller. It is parked at (2000,2000) and
	/// deactivated so a later ShowSecondBar can reuse it.
	/// </summary>
	void ClearSecondBarContent()
	{
		if (m_SecondContent.childCount > 0)
		{
			var child = m_SecondContent.GetChild(0) as RectTransform;
			child.SetParent(transform);

			child.anchoredPosition = new Vector2(2000, 2000);
			child.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// The tool moves onto the collider in 0.2 s, pauses 0.2 s and shrinks to 0 over 0.75 s. It is
	/// then sent back with the TweenScale effect, and OnCarLightToolBack opens the popup.
	/// backEffect is TweenScale only around the BackPosition call and is reset to TweenPosition
	/// afterwards.
	/// </summary>
	public void ShowLightPopup(CollisionTriggerTool tool)
	{
		tool.SetDragEnable(false);
		tool.enabled = false;
		var seq = DOTween.Sequence();
		var collider = tool.currentCollider.transform;
		seq.Append(tool.drager.dragTarget.DOMove(collider.position, 0.2f));
		seq.AppendInterval(0.2f);
		seq.Append(tool.drager.dragTarget.DOScale(0, 0.75f).SetEase(Ease.InBack));
		seq.Play();
		BlockLayer.Show("BlockLayer2");
		seq.OnComplete(() =>
		{
			// Removing before adding keeps the handler registered once, even if this runs again
			// before the back-tween ends.
			tool.drager.OnTweenOverAction -= OnCarLightToolBack;
			tool.drager.OnTweenOverAction += OnCarLightToolBack;
			tool.drager.backEffect = UGUIDrag.DragBackEffect.TweenScale;
			tool.drager.BackPosition(-1);
			tool.SetDragEnable(true);
			tool.enabled = true;
			tool.drager.backEffect = UGUIDrag.DragBackEffect.TweenPosition;
		});
	}

	void OnCarLightToolBack(UGUIDrag drager)
	{
		// The handler detaches itself so each request opens one popup.
		drager.OnTweenOverAction -= OnCarLightToolBack;
		BlockLayer.Remove();
		BasePopUp.Show<RepairLightPopupController>("RepairLightPopup", drager.dragTarget);
	}

	public void ShowWirePopup(CollisionTriggerTool tool)
	{
		tool.SetDragEnable(false);
		tool.enabled = false;
		var seq = DOTween.Sequence();
		seq.Append(tool.drager.dragTarget.DOMove(tool.currentCollider.transform.position - Vector3.up * 0.2f, 0.2f));
		// Both scale targets are read when the sequence is built. A tool at scale 1 pulses to 1.2
		// and returns to 1; x is used as the uniform scale.
		seq.Append(tool.drager.dragTarget.DOScale(tool.drager.dragTarget.localScale.x + 0.2f, 0.4f));
		seq.AppendInterval(0.2f);
		seq.Append(tool.drager.dragTarget.DOScale(tool.drager.dragTarget.localScale.x, 0.4f));
		seq.Play();
		BlockLayer.Show("BlockLayer2");
		seq.OnComplete(() =>
		{
			tool.drager.OnTweenOverAction -= OnWireToolback;
			tool.drager.OnTweenOverAction += OnWireToolback;
			tool.drager.BackPosition(0);
			// The tool is hidden right after BackPosition. The popup's close listener in
			// OnWireToolback later reactivates drager's object with a scale-in.
			tool.gameObject.SetActive(false);
			tool.SetDragEnable(true);
			tool.enabled = true;
		});

	}

	void OnWireToolback(UGUIDrag drager)
	{
		drager.OnTweenOverAction -= OnWireToolback;
		BlockLayer.Remove();
		var popup = BasePopUp.Show<CarWirePopupController>("CarWirePopup", drager.dragTarget);
		popup.onCloseEvent.AddListener(() =>
		{
			drager.transform.localScale = Vector3.zero;
			// Grows from 0 to 1 over 0.4 s, so the tool reappears with a pop.
			drager.transform.DOScale(Vector3.one, 0.4f).SetEase(Ease.OutBack);
			drager.gameObject.SetActive(true);
		});
	}

	public void ShowTyrePopup(CollisionTriggerTool tool)
	{

		tool.enabled = false;
		tool.SetDragEnable(false);
		var seq = DOTween.Sequence();
		var collider = tool.currentCollider.transform;
		var offset = tool.drager.orginToTriggerOffset;
		// The tool visits the collider's first four children in order, 0.4 s each and 1.6 s in
		// total. orginToTriggerOffset places the tool's trigger point, not its origin, on each
		// point. The looping sound is stopped in the completion.
		seq.Append(tool.drager.dragTarget.DOMove(collider.GetChild(0).position + offset, 0.4f));
		seq.Append(tool.drager.dragTarget.DOMove(collider.GetChild(1).position + offset, 0.4f));
		seq.Append(tool.drager.dragTarget.DOMove(collider.GetChild(2).position + offset, 0.4f));
		seq.Append(tool.drager.dragTarget.DOMove(collider.GetChild(3).position + offset, 0.4f));
		seq.Play();
		AudioManager.Instance.PlayMusic("Level_CarRepair/metal2", 1, true, true);
		BlockLayer.Show("BlockLayer2");
		seq.OnComplete(() =>
		{
			AudioManager.Instance.StopMusicByPath("Level_CarRepair/metal2");
			tool.enabled = true;
			tool.drager.OnTweenOverAction -= OnTyreToolback;
			tool.drager.OnTweenOverAction += OnTyreToolback;
			tool.drager.BackPosition(-1);
			tool.SetDragEnable(true);
		});
	}

	void OnTyreToolback(UGUIDrag drager)
	{
		drager.OnTweenOverAction -= OnTyreToolback;
		BlockLayer.Remove();
		BasePopUp.Show<ChangeTyrePopupController>("ChangeTyrePopup", drager.dragTarget);
	}

	public void OnClickFinish()
	{
		AudioManager.Instance.PlaySoundEffect("Level_CarRepair/time_to_pick_up_my_girl", 1, 0f);
		HideSecondBar();
		CarRepairManager.Instance.StartEndAnim();
		// Slides the progress button to x=80 with InBack, away from its ShowUI position of -88.
		btnProgress.DOAnchorPosX(80, 0.2f).SetEase(Ease.InBack);
	}

	/// <summary>
	/// Fades the mask to opaque and back. Each wait equals its fade time, so the mask is
	/// deactivated only after it is clear; the defaults take 1.6 s in total.
	/// </summary>
	public IEnumerator FlashWhiteScreen(float fadeInTime = 0.8f, float fadeOutTime = 0.8f)
	{
		m_WhiteMask.gameObject.SetActive(true);
		m_WhiteMask.DOFade(1, fadeInTime);
		yield return new WaitForSeconds(fadeInTime);
		m_WhiteMask.DOFade(0f, fadeOutTime);
		yield return new WaitForSeconds(fadeOutTime);
		m_WhiteMask.gameObject.SetActive(false);
	}
}
