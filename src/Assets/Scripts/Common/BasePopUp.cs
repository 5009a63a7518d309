/*
 * Base for popups built from Resources prefabs. Start places the container at anchored y 1200 or
 * at zero scale. It then waits for an optional view to finish preloading and preloads its own
 * folders. After that it calls OnStart, plays the open animation and calls OnShow. Close plays the
 * reverse animation once, runs OnClose and onCloseEvent, then destroys the popup. While the popup
 * lives, unlock broadcasts go to the overridable hooks.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using DG.Tweening;

public enum PopUpAnimType
{
	Scale,
	SlideInOut
}

public class BasePopUp : BaseView
{
	[Space]
	public RectTransform container;
	public Graphic[] animDisables = new Graphic[0];
	public Image mask;
	public PopUpAnimType animType;
	public BaseView checkViewLoaded;
	public UnityEvent onCloseEvent = new UnityEvent();

	protected Vector3 m_ContainerPos;
	Transform m_From;
	bool m_Closing;

	public static T Show<T>(string prefabName, Transform from = null) where T : BasePopUp
	{
		// Start runs later than this call, so a field set on the returned popup right after Show,
		// such as a shop type, is in place before setup.
		var popup = Instantiate(Resources.Load<GameObject>(prefabName)).GetComponent<T>();
		popup.m_From = from;
		return popup;
	}

	protected virtual IEnumerator Start()
	{
		// The container's placed world position is the target that both open animations return to.
		m_ContainerPos = container.position;

		foreach (Graphic g in animDisables)
		{
			if (g != null)
				g.raycastTarget = false;
		}
		mask.color = new Color(0, 0, 0, 0.5f);

		if (animType == PopUpAnimType.SlideInOut)
			container.anchoredPosition = new Vector2(container.anchoredPosition.x, 1200);
		else
			container.localScale = Vector3.zero;

		if (checkViewLoaded)
		{
			// Polls once per frame until the given view reports isPreloaded.
			while (!checkViewLoaded.isPreloaded)
			{
				yield return new WaitForEndOfFrame();
			}
		}

		StartPreLoad();

		Messenger.AddListener("event_unlock_content", OnUnlockContents);
		Messenger.AddListener("event_unlock_level", OnUnlockLevels);
	}

	protected override void PreLoadComplete()
	{
		base.PreLoadComplete();
		OnStart();
		StartCoroutine(ShowAnim());
	}

	IEnumerator ShowAnim()
	{
		if (animType == PopUpAnimType.SlideInOut)
		{
			yield return container.DOMove(m_ContainerPos, 0.5f).SetEase(Ease.OutBack).WaitForCompletion();
		}
		else
		{
			if (m_From)
				container.position = m_From.position;
			container.DOMove(m_ContainerPos, 0.4f);
			yield return container.DOScale(1, 0.4f).SetEase(Ease.OutBack).WaitForCompletion();
		}
		foreach (Graphic g in animDisables)
		{
			if (g != null)
				g.raycastTarget = true;
		}
		OnShow();
	}

	protected virtual void OnStart()
	{
	}

	protected virtual void OnShow()
	{
	}

	protected virtual void OnClose()
	{
	}

	protected virtual void OnUnlockContents()
	{
	}

	protected virtual void OnUnlockLevels()
	{
	}

	public virtual void Close()
	{
		// Repeated calls during the close animation are ignored.
		if (m_Closing)
			return;
		m_Closing = true;
		StartCoroutine(CloseAnim());
	}

	IEnumerator CloseAnim()
	{
		foreach (Graphic g in animDisables)
		{
			if (g != null)
				g.raycastTarget = false;
		}
		mask.DOFade(0, 0.3f);
		if (animType == PopUpAnimType.SlideInOut)
			yield return container.DOAnchorPosY(1200, 0.4f).SetEase(Ease.InBack).WaitForCompletion();
		else
			yield return container.DOScale(0, 0.3f).SetEase(Ease.InBack).WaitForCompletion();
		OnClose();
		onCloseEvent.Invoke();
		Destroy(gameObject);
	}

	protected override void OnDestroy()
	{
		Messenger.RemoveListener("event_unlock_content", OnUnlockContents);
		Messenger.RemoveListener("event_unlock_level", OnUnlockLevels);
		base.OnDestroy();
	}

	protected void UnlockToolIcons(Transform icons)
	{
		if (icons)
		{
			foreach (ToolIconButton t in icons.GetComponentsInChildren<ToolIconButton>(true))
				t.Unlock();
		}
	}
}
