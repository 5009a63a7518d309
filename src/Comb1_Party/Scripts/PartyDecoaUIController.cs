/*
 * Animates the level's HUD: a first bar of tool buttons, a second bar that shows one icon panel at
 * a time, four corner buttons and a white full-screen mask. Each transition shows BlockLayer2 and
 * removes it in a tween callback, so input stays blocked until the pieces have settled. When the
 * second bar closes, its callback checks whether flowerIcons was the panel shown. The first time
 * it was, the callback sets STEP_5 and asks the manager to check for completion.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class PartyDecoaUIController : MonoBehaviour {

	[Space(20)]
	public RectTransform btnHome;
	public RectTransform btnStore;
	public RectTransform btnMoregame;
	public RectTransform btnProgress;

	public RectTransform firstBar;
	public RectTransform secondBar;

	/// <summary>
	/// The scroll content inside secondBar. ShowSecondBar moves the chosen panel into it and
	/// ClearSecondBarContent moves it back out.
	/// </summary>
	RectTransform m_SecondContent;

	public RectTransform flowerIcons;
	public RectTransform lightColorIcons;

	public Image m_WhiteMask;

	void Awake()
	{
		firstBar.gameObject.SetActive(false);
		secondBar.gameObject.SetActive(false);
		// The cast result is null if the Find path does not match the hierarchy, and the
		// second-bar methods would then fail when they use it.
		m_SecondContent = secondBar.Find("ScrollBar/Viewport/Content") as RectTransform;

		flowerIcons.gameObject.SetActive(false);
		lightColorIcons.gameObject.SetActive(false);
	}

    public void UnlockToolsAndDecoras()
    {
        UnlockToolIcons(flowerIcons);
        UnlockToolIcons(lightColorIcons);
    }

    void UnlockToolIcons(Transform icons)
    {
        if (icons)
        {
            // Passing true includes inactive children, so buttons in panels that are still hidden
            // also get unlocked.
            ToolIconButton[] tib = icons.GetComponentsInChildren<ToolIconButton>(true);
            foreach (ToolIconButton t in tib)
                t.Unlock();
        }
    }

	public void Init()
	{
		
	}

	public IEnumerator ShowUI()
	{
		BlockLayer.Show("BlockLayer2");
		firstBar.gameObject.SetActive(true);
		// Children 1 to 6 are moved 200 units left and child 0 is skipped. The second loop reads
		// the shifted position and tweens back +200; for example, x = 50 goes to -150 and returns
		// to 50.
		for (int i=1;i<firstBar.childCount && i < 7;i++)
		{
			var child = firstBar.GetChild(i) as RectTransform;

			var pos = child.anchoredPosition;
			pos.x -= 200;
			child.anchoredPosition = pos;
		}
		yield return new WaitForSeconds(0.1f);

		AudioManager.Instance.PlaySoundEffect("UI/RopeSwing",1f);
		// The bar has to finish sliding to x = 85 before its buttons pop in one after another, 0.1
		// s apart.
		yield return firstBar.DOAnchorPosX(85,0.4f).SetEase(Ease.OutBack).WaitForCompletion();
		yield return new WaitForSeconds(0.05f);
		for (int i=1;i<firstBar.childCount && i < 7;i++)
		{
			var child = firstBar.GetChild(i) as RectTransform;
			child.DOAnchorPosX(child.anchoredPosition.x+200,.25f).SetEase(Ease.OutBack);

			yield return new WaitForSeconds(0.1f);
			AudioManager.Instance.PlaySoundEffect("UI/button_common",1f);
		}
		// Input is unblocked here, before the corner buttons slide in. Those tweens only use
		// SetDelay, so the method returns without waiting for them.
		BlockLayer.Remove();

		yield return new WaitForSeconds(0.25f);
		AudioManager.Instance.PlaySoundEffect("UI/RopeSwing",1f);
		btnStore.DOAnchorPosY(-60,0.2f).SetEase(Ease.OutBack);
		btnHome.DOAnchorPosY(-60,0.2f).SetEase(Ease.OutBack).SetDelay(0.1f);
		btnMoregame.DOAnchorPosY(-170,0.2f).SetEase(Ease.OutBack).SetDelay(0.2f);
		AudioManager.Instance.PlaySoundEffect("UI/RopeSwing",1f,0.2f);
		btnProgress.DOAnchorPosX(-88,0.2f).SetEase(Ease.OutBack).SetDelay(.5f);
		AudioManager.Instance.PlaySoundEffect("UI/RopeSwing",1f,0.5f);
	}

	public void HideFirstBar()
	{
		// Killing any running tween stops an earlier slide-in from fighting this slide-out.
		firstBar.DOKill();

		AudioManager.Instance.PlaySoundEffect("UI/RopeSwing",1f);
		firstBar.DOAnchorPosX(-90,0.4f).SetEase(Ease.InBack).OnComplete(()=>{
			firstBar.gameObject.SetActive(false);
		});
	}

	public void HideBtns()
	{
		AudioManager.Instance.PlaySoundEffect("UI/RopeSwing",1f);
		btnProgress.DOScale(Vector3.zero,0.2f);
		btnStore.DOScale(Vector3.zero,0.2f);
		btnMoregame.DOScale(Vector3.zero,0.2f);
		btnHome.DOScale(Vector3.zero,0.2f);
	}

	//------------checklist popup-------------
	public void ShowChecklistPopup(Transform btn)
	{
		BasePopUp.Show<CheckListPopup>("PartyDecCheckListPopup",btn);
	}

	//------------show progress change ------------
	public void ShowProgressChangeAnim()
	{
		btnProgress.DOKill();
		// FastBeyond360 makes the tween turn a full circle instead of treating 360 as no rotation.
		// Resetting to identity afterwards lets the next spin start from zero, and the DOKill
		// above stops spins from stacking.
		btnProgress.DOLocalRotate(new Vector3(0,0,360),1f,RotateMode.FastBeyond360).SetEase(Ease.InOutQuart).OnComplete(()=>{
			btnProgress.localRotation = Quaternion.identity;
		});
	}

	//------------ second bar -------------
	public void ShowSecondBar(RectTransform bar)
	{
		BlockLayer.Show("BlockLayer2");
		ClearSecondBarContent();
		firstBar.DOKill();

		AudioManager.Instance.PlaySoundEffect("UI/RopeSwing",1f,0.3f);
		// Timeline: the first bar leaves between 0.4 and 0.8 s, the second bar enters between 1.0
		// and 1.4 s (when input unblocks), and the panel scrolls from 1.4 to 2.15 s.
		firstBar.DOAnchorPosX(-90,0.4f).SetDelay(0.4f).SetEase(Ease.InBack).OnComplete(()=>{
			firstBar.gameObject.SetActive(false);
		});

		secondBar.gameObject.SetActive(true);
		bar.gameObject.SetActive(true);
		bar.SetParent(m_SecondContent);
		bar.localScale = Vector3.one;
		// The panel starts half its height above its resting place. A 400-high panel starts at y =
		// 200 and scrolls down to 0.
		bar.anchoredPosition = new Vector2(0,bar.sizeDelta.y * 0.5f);
		// Making the content exactly one panel tall keeps the scroll range to just that panel.
		m_SecondContent.sizeDelta = new Vector2(m_SecondContent.sizeDelta.x,bar.sizeDelta.y);
		m_SecondContent.anchoredPosition = Vector2.zero;
		
		secondBar.DOKill();

		AudioManager.Instance.PlaySoundEffect("UI/RopeSwing",1f,0.9f);
		secondBar.DOAnchorPosX(85,0.4f).SetEase(Ease.OutBack).SetDelay(1f).OnComplete(()=>{
			BlockLayer.Remove();
		});

		bar.DOKill();
		bar.DOAnchorPosY(0,0.75f).SetDelay(1.4f).SetEase(Ease.InOutSine);
	}

	public void HideSecondBar(bool showFirstBar = true)
	{
		BlockLayer.Show("BlockLayer2");
		secondBar.DOKill();

		AudioManager.Instance.PlaySoundEffect("UI/RopeSwing",1f,0.4f);
		// The second bar is hidden at 0.8 s. If the first bar is coming back, the input block is
		// lifted in that bar's callback at 1.3 s instead.
		secondBar.DOAnchorPosX(-120,0.4f).SetDelay(0.4f).SetEase(Ease.InBack).OnComplete(()=>{
			secondBar.gameObject.SetActive(false);

			if(!showFirstBar)
			{
				BlockLayer.Remove();
			}

			// Before the flag is set, a single child that is flowerIcons means the flower panel
			// was just closed.
			if(m_SecondContent.childCount == 1)
			{
				Transform t = m_SecondContent.GetChild(0);
				if(t == flowerIcons){
					// The flag check means the particles, completion check and sound run only the
					// first time.
					if(!PartyDecoaManager.Instance.STEP_5)
					{
						PartyDecoaManager.Instance.STEP_5 = true;
						PartyDecoaManager.Instance.quanpingParticle.Play();
						PartyDecoaManager.Instance.CheckLevelComplete();
						AudioManager.Instance.PlaySoundEffect("UI/magic", 1f, 0);
					}
				}
			}
		});

		if(showFirstBar)
		{
			firstBar.gameObject.SetActive(true);
			firstBar.DOKill();

			AudioManager.Instance.PlaySoundEffect("UI/RopeSwing",1f,0.9f);
			firstBar.DOAnchorPosX(85,0.4f).SetDelay(0.9f).SetEase(Ease.OutBack).OnComplete(()=>{
				BlockLayer.Remove();
			});
		}
	}

	void ClearSecondBarContent()
	{
		// Only child 0 is taken out. It is moved back under this object, placed far off-screen and
		// deactivated until it is shown again.
		if(m_SecondContent.childCount > 0)
		{
			var child = m_SecondContent.GetChild(0) as RectTransform;
			child.SetParent(transform);
			child.anchoredPosition = new Vector2(2000,2000);
			child.gameObject.SetActive(false);
		}
	}

	//----------------pump popup---------------
	public void ShowPumpPopup(Transform btn)
	{
		BasePopUp.Show<PumpPopup>("PumpPopup",btn);
	}

	//----------------drink popup---------------
	public void ShowMakeDrinkPopup(Transform btn)
	{
		BasePopUp.Show<MakeDrinkPopup>("MakeDrinkPopup",btn);
	}

	// -----------------明亮-------------
	public IEnumerator FlashWhiteScreen(float fadeInTime = 0.8f, float fadeOutTime = 0.8f){
		// The mask is active only for fadeInTime + fadeOutTime. Each wait matches its fade, so the
		// last line runs after the mask has fully faded out.
		m_WhiteMask.gameObject.SetActive(true);
        m_WhiteMask.DOFade(1, fadeInTime);
		yield return new WaitForSeconds(fadeInTime);
        m_WhiteMask.DOFade(0, fadeOutTime);
		yield return new WaitForSeconds(fadeOutTime);
		m_WhiteMask.gameObject.SetActive(false);
	}
}
