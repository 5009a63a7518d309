/*
 * A tool icon that may be locked behind a purchase. Start locks it when its shop type isn't Free
 * and isn't bought, and shows a child named Lock to match. Clicking a locked icon opens IapPopUp
 * for that shop type instead of raising onClick. Unlock clears the lock and hides Lock, shrinking
 * it first when anim is true.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class ToolIconButton : MonoBehaviour, IPointerClickHandler
{
	[Serializable]
	public class ClickEvent : UnityEvent<GameObject> { }

	public IapPopUp.IapShopType iapShopType;
	public ClickEvent onClick = new ClickEvent();

	bool m_Locked;

	void Start()
	{
		m_Locked = iapShopType != IapPopUp.IapShopType.Free && !UnlockManager.instance.IsBought(iapShopType);
		var lockIcon = transform.Find("Lock");
		if (lockIcon)
			lockIcon.gameObject.SetActive(m_Locked);
	}

	public void Unlock(bool anim = true)
	{
		m_Locked = false;
		var lockIcon = transform.Find("Lock");
		if (!lockIcon)
			return;
		if (anim)
			lockIcon.DOScale(0, 0.3f).SetEase(Ease.InBack).OnComplete(() => lockIcon.gameObject.SetActive(false));
		else
			lockIcon.gameObject.SetActive(false);
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		if (m_Locked)
		{
			BasePopUp.Show<IapPopUp>("IapPopUp").shopType = iapShopType;
			return;
		}
		AudioManager.Instance.PlaySoundEffect("UI/button_common");
		onClick.Invoke(gameObject);
	}
}
