/*
 * A pump mini-game: each tap bobs the pump and grows the ring, and after pumpTimes taps the style
 * buttons pop in. Picking a style sets the ring's sprite, blocks input during an effect, then
 * closes the popup; the chosen style reaches the party scene only on close.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class PumpPopup : BasePopUp
{
	[Space]
	public Image ring;
	public RectTransform pump;
	public RectTransform styleButtons;
	public int pumpTimes = 5;

	int m_PumpCount;

	protected override void OnStart()
	{
		base.OnStart();

		ring.transform.localScale = Vector3.one * 0.3f;
		styleButtons.gameObject.SetActive(false);
	}

	public void OnClickPump()
	{
		m_PumpCount++;
		AudioManager.Instance.PlaySoundEffect("Level_Party/pump");

		pump.DOKill(true);
		// DOKill(true) completes the previous bob first, so each yoyo starts from rest height and
		// fast taps don't walk the pump downward.
		pump.DOAnchorPosY(pump.anchoredPosition.y - 30, 0.15f).SetLoops(2, LoopType.Yoyo);

		ring.transform.DOKill();
		// The ring grows from 0.3 to 1: with pumpTimes 5, tap 2 gives 0.3 + 0.7 * 2 / 5 = 0.58.
		// The float multiply happens first, so the division isn't integer division.
		ring.transform.DOScale(0.3f + 0.7f * m_PumpCount / pumpTimes, 0.3f).SetEase(Ease.OutBack);

		if (m_PumpCount == pumpTimes)
		{
			// This stops the pump graphic from catching further taps, so the count stops at
			// pumpTimes and ShowStyles starts once.
			pump.GetComponent<Graphic>().raycastTarget = false;
			StartCoroutine(ShowStyles());
		}
	}

	IEnumerator ShowStyles()
	{
		yield return new WaitForSeconds(0.4f);
		PartyDecoaManager.Instance.quanpingsmallParticle.transform.position = ring.transform.position;
		PartyDecoaManager.Instance.quanpingsmallParticle.Play();
		AudioManager.Instance.PlaySoundEffect("UI/shiny");

		yield return new WaitForSeconds(0.5f);
		AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
		styleButtons.gameObject.SetActive(true);
		for (int i = 0; i < styleButtons.childCount; i++)
		{
			var btn = styleButtons.GetChild(i);
			btn.localScale = Vector3.zero;
			btn.DOScale(1, 0.3f).SetEase(Ease.OutBack).SetDelay(i * 0.1f);
		}
	}

	public void OnClickStyle(int index)
	{
		AudioManager.Instance.PlaySoundEffect("UI/button_common");
		BlockLayer.Show("BlockLayer2");
		// index is 1-based: style 1 is the first child.
		ring.sprite = styleButtons.GetChild(index - 1).GetComponent<Image>().sprite;
		StartCoroutine(Complete(index));
	}

	IEnumerator Complete(int index)
	{
		ring.transform.DOPunchScale(Vector3.one * 0.1f, 0.5f);
		PartyDecoaManager.Instance.quanpingsmallParticle.transform.position = ring.transform.position;
		PartyDecoaManager.Instance.quanpingsmallParticle.Play();
		AudioManager.Instance.PlaySoundEffect("UI/theStarsFlash");

		yield return new WaitForSeconds(1.5f);
		BlockLayer.Remove();
		onCloseEvent.AddListener(() =>
		{
			PartyDecoaManager.Instance.viewController.ChangeSwimRing(index);
			if (!PartyDecoaManager.Instance.STEP_2)
			{
				PartyDecoaManager.Instance.quanpingParticle.Play();
				PartyDecoaManager.Instance.STEP_2 = true;
				PartyDecoaManager.Instance.CheckLevelComplete(true);
				AudioManager.Instance.PlaySoundEffect("UI/magic", 1f);
			}
		});
		Close();
	}
}
