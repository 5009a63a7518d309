/*
 * Drives a level's side bars with DOTween. ShowUI slides in the first bar, then its buttons, then
 * the header buttons. The second bar swaps a tool panel in for the first bar. Each bar animation
 * puts up a BlockLayer and removes one when it ends, so input is blocked while it runs. Purchases
 * unlock the first-bar tools whose shop type matches.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;

public class LevelUIController : MonoBehaviour
{
	[Space(20)]
	public RectTransform btnHome;
	public RectTransform btnStore;
	public RectTransform btnMoregame;
	public RectTransform btnProgress;

	public RectTransform firstBar;
	public RectTransform secondBar;

	protected RectTransform m_SecondContent;

	public RectTransform handTip;

	protected virtual void Awake()
	{
		firstBar.gameObject.SetActive(false);
		secondBar.gameObject.SetActive(false);
		// Holds one tool panel at a time; ShowSecondBar reparents panels into it.
		m_SecondContent = secondBar.Find("ScrollBar/Viewport/Content") as RectTransform;
	}

	public virtual void UnlockDecoras()
	{
		UnlockTools(IapPopUp.IapShopType.All_Content);
	}

	public void UnlockLevels()
	{
		UnlockTools(IapPopUp.IapShopType.Full_Level);
	}

	void UnlockTools(IapPopUp.IapShopType type)
	{
		// Only tools under the first bar are searched, inactive ones included.
		foreach (var i in firstBar.GetComponentsInChildren<BaseTool>(true))
		{
			if (i.iapShopType == type)
			{
				i.Unlock();
			}
		}
	}

	protected void UnlockToolIcons(Transform icons)
	{
		foreach (var i in icons.GetComponentsInChildren<ToolIconButton>(true))
			i.Unlock();
	}

	public void Init()
	{

	}

	public IEnumerator ShowUI()
	{
		BlockLayer.Show("BlockLayer2");
		firstBar.gameObject.SetActive(true);
		// Only children 1 to 6 are touched. Each is pushed 200 left, then slides back, one every
		// 0.1 s.
		for (int i = 1; i < firstBar.childCount && i < 7; i++)
		{
			var child = firstBar.GetChild(i) as RectTransform;
			var pos = child.anchoredPosition;
			pos.x -= 200;
			child.anchoredPosition = pos;
		}
		yield return new WaitForSeconds(0.1f);
		AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1f);
		yield return firstBar.DOAnchorPosX(85, 0.4f).SetEase(Ease.OutBack).WaitForCompletion();
		yield return new WaitForSeconds(0.05f);
		for (int i = 1; i < firstBar.childCount && i < 7; i++)
		{
			var child = firstBar.GetChild(i) as RectTransform;
			child.DOAnchorPosX(child.anchoredPosition.x + 200, 0.25f).SetEase(Ease.OutBack);
			yield return new WaitForSeconds(0.1f);
			AudioManager.Instance.PlaySoundEffect("UI/button_common", 1f);
		}
		// Input is released before the header buttons drop in at 0, 0.1 and 0.2 s; the progress
		// button follows at 0.5 s.
		BlockLayer.Remove();

		yield return new WaitForSeconds(0.25f);
		AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1f);
		btnStore.DOAnchorPosY(-60, 0.2f).SetEase(Ease.OutBack);
		btnHome.DOAnchorPosY(-60, 0.2f).SetEase(Ease.OutBack).SetDelay(0.1f);
		btnMoregame.DOAnchorPosY(-170, 0.2f).SetEase(Ease.OutBack).SetDelay(0.2f);
		AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1f, 0.2f);
		btnProgress.DOAnchorPosX(-88, 0.2f).SetEase(Ease.OutBack).SetDelay(0.5f);
		AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1f, 0.5f);
	}

	public void ShowFirstBar(float delay = 0)
	{
		BlockLayer.Show("BlockLayer2");
		firstBar.gameObject.SetActive(true);
		firstBar.DOKill();
		AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1f, delay);
		firstBar.DOAnchorPosX(85, 0.4f).SetDelay(delay).SetEase(Ease.OutBack).OnComplete(() =>
		{
			BlockLayer.Remove();
		});
	}

	public void ShowProgressChangeAnim()
	{
		// Stops a spin in progress; a finished spin resets the rotation to identity.
		btnProgress.DOKill();
		btnProgress.DOLocalRotate(new Vector3(0, 0, 360), 1f, RotateMode.FastBeyond360).SetEase(Ease.InOutQuart).OnComplete(() =>
		{
			btnProgress.localRotation = Quaternion.identity;
		});
	}

	public void ShowSecondBar(RectTransform bar)
	{
		BlockLayer.Show("BlockLayer2");
		// The previous panel goes back under this controller, moves to 2000, 2000 and is
		// deactivated.
		ClearSecondBarContent();
		firstBar.DOKill();
		AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1f, 0.4f);
		// Timing: the first bar leaves from 0.4 to 0.8 s, and the second bar enters from 1.0 to
		// 1.4 s, when input is released. The panel slides from half its height down to 0 from 1.4
		// to 2.15 s.
		firstBar.DOAnchorPosX(-90, 0.4f).SetDelay(0.4f).SetEase(Ease.InBack).OnComplete(() =>
		{
			firstBar.gameObject.SetActive(false);
		});

		secondBar.gameObject.SetActive(true);
		bar.gameObject.SetActive(true);
		bar.SetParent(m_SecondContent);
		bar.localScale = Vector3.one;
		bar.anchoredPosition = new Vector2(0, bar.sizeDelta.y * 0.5f);
		// The scroll content takes the panel's height and is reset to position zero.
		m_SecondContent.sizeDelta = new Vector2(m_SecondContent.sizeDelta.x, bar.sizeDelta.y);
		m_SecondContent.anchoredPosition = Vector2.zero;

		secondBar.DOKill();
		AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1f, 1f);
		secondBar.DOAnchorPosX(85, 0.4f).SetDelay(1f).SetEase(Ease.OutBack).OnComplete(() =>
		{
			BlockLayer.Remove();
		});

		bar.DOKill();
		bar.DOAnchorPosY(0, 0.75f).SetDelay(1.4f).SetEase(Ease.InOutSine);
	}

	public void HideSecondBar(bool showFirstBar = true)
	{
		BlockLayer.Show("BlockLayer2");
		secondBar.DOKill();
		AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1f, 0.4f);
		secondBar.DOAnchorPosX(-120, 0.4f).SetDelay(0.4f).SetEase(Ease.InBack).OnComplete(() =>
		{
			secondBar.gameObject.SetActive(false);
			BlockLayer.Remove();
			// The hidden panel is reported only when the content holds exactly one child.
			if (m_SecondContent.childCount == 1)
			{
				OnSecondBarHidden(m_SecondContent.GetChild(0));
			}
		});

		if (showFirstBar)
		{
			// The first bar then enters at 0.9 s, after the second bar has left at 0.8 s; each
			// path removes one BlockLayer when it ends.
			ShowFirstBar(0.9f);
		}
	}

	protected virtual void OnSecondBarHidden(Transform bar)
	{
	}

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

	public void ShowHandTip(Vector3 from, Vector3 to, int times)
	{
		handTip.DOKill();
		handTip.gameObject.SetActive(true);
		handTip.position = from;
		// The hand hides only after all loops finish; with a count of -1, DOTween loops forever
		// and the hand stays visible.
		handTip.DOMove(to, 1f).SetLoops(times, LoopType.Restart).OnComplete(() =>
		{
			handTip.gameObject.SetActive(false);
		});
	}
}
