/*
 * Pops dialogue bubbles on the left or right side. Each show picks one bubble by index, hides the
 * other side's bubbles unless hideOther is false, takes the sprite from BaseView.loadedSprite and
 * plays the voice as a sound effect. Hide clears both sides.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class TalkUIController : MonoBehaviour
{
	public Image[] leftBubbles;
	public Image[] rightBubbles;
	public GameObject btnNext;
	public Action onNext;

	public void ShowLeft(string imagePath, string voicePath, bool hideOther = true, int index = 0)
	{
		Show(leftBubbles, rightBubbles, imagePath, voicePath, hideOther, index);
	}

	public void ShowRight(string imagePath, string voicePath, bool hideOther = true, int index = 0)
	{
		Show(rightBubbles, leftBubbles, imagePath, voicePath, hideOther, index);
	}

	void Show(Image[] bubbles, Image[] others, string imagePath, string voicePath, bool hideOther, int index)
	{
		if (hideOther)
		{
			foreach (var other in others)
				other.gameObject.SetActive(false);
		}
		var bubble = bubbles[index];
		bubble.sprite = BaseView.loadedSprite[imagePath];
		bubble.gameObject.SetActive(true);
		// Resetting to zero scale each time lets the OutBack tween pop the bubble in, overshooting
		// slightly before it settles at 1.
		bubble.transform.localScale = Vector3.zero;
		bubble.transform.DOScale(1, 0.3f).SetEase(Ease.OutBack);
		AudioManager.Instance.PlaySoundEffect(voicePath);
	}

	public void Hide()
	{
		foreach (var bubble in leftBubbles)
			bubble.gameObject.SetActive(false);
		foreach (var bubble in rightBubbles)
			bubble.gameObject.SetActive(false);
	}

	public void ShowNextBtn()
	{
		btnNext.SetActive(true);
	}
}
