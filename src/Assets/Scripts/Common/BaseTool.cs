/*
 * Base for draggable tools that stay locked until their shop type is Free or bought. A locked tool
 * cannot be dragged, shows its child named Lock, and opens the purchase popup for its shop type
 * when clicked.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class BaseTool : MonoBehaviour, IPointerClickHandler
{
	public UGUIDrag drager;
	public IapPopUp.IapShopType iapShopType;
	public GameObject draggingTip;

	bool m_Locked;

	void Start()
	{
		m_Locked = iapShopType != IapPopUp.IapShopType.Free && !UnlockManager.instance.IsBought(iapShopType);
		if (m_Locked)
			SetDragEnable(false);
		var lockIcon = transform.Find("Lock");
		if (lockIcon)
			lockIcon.gameObject.SetActive(m_Locked);
	}

	/// <summary>
	/// LevelUIController calls this when a matching purchase arrives.
	/// </summary>
	public void Unlock()
	{
		m_Locked = false;
		SetDragEnable(true);
		var lockIcon = transform.Find("Lock");
		if (lockIcon)
			lockIcon.gameObject.SetActive(false);
	}

	public void SetDragEnable(bool enable)
	{
		drager.enabled = enable;
	}

	public void HideDraggingTip()
	{
		if (draggingTip)
			draggingTip.SetActive(false);
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		if (m_Locked)
			BasePopUp.Show<IapPopUp>("IapPopUp").shopType = iapShopType;
	}
}
