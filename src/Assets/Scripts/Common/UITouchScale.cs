/*
 * Shrinks the object to pressScale while pressed and back to 1 on release; DOKill first stops
 * quick taps from stacking tweens.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;

public class UITouchScale : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
	public float pressScale = 0.9f;

	public void OnPointerDown(PointerEventData eventData)
	{
		transform.DOKill();
		transform.DOScale(pressScale, 0.1f);
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		transform.DOKill();
		transform.DOScale(1, 0.1f);
	}
}
