/*
 * Turns mouse presses on 2D colliders in layerMask into OnDown, OnUp and OnClick messages sent to
 * this GameObject's own components. A press over UI or empty space starts no touch, so its release
 * sends nothing; OnClick follows OnUp only if the release lands on the object that was pressed.
 */
using UnityEngine;

public class SpriteLayerInputManager : MonoBehaviour
{
	public class TouchEvent
	{
		public GameObject pressObject;
		public GameObject pointerOnObject;
	}

	public LayerMask layerMask = -1;

	TouchEvent m_Touch;

	void Update()
	{
		if (Input.GetMouseButtonDown(0))
		{
			m_Touch = null;
			if (InputUtil.CheckMouseOnUI())
				return;
			var hit = ColliderUnderMouse();
			if (!hit)
				return;
			m_Touch = new TouchEvent { pressObject = hit.gameObject, pointerOnObject = hit.gameObject };
			SendMessage("OnDown", m_Touch, SendMessageOptions.DontRequireReceiver);
		}
		else if (Input.GetMouseButtonUp(0) && m_Touch != null)
		{
			var touch = m_Touch;
			m_Touch = null;
			var hit = ColliderUnderMouse();
			touch.pointerOnObject = hit ? hit.gameObject : null;
			SendMessage("OnUp", touch, SendMessageOptions.DontRequireReceiver);
			if (hit && hit.gameObject == touch.pressObject)
				SendMessage("OnClick", touch, SendMessageOptions.DontRequireReceiver);
		}
	}

	Collider2D ColliderUnderMouse()
	{
		Collider2D top = null;
		foreach (var c in Physics2D.OverlapPointAll(Camera.main.ScreenToWorldPoint(Input.mousePosition), layerMask))
		{
			// Among overlapping colliders the one with the lowest world z wins; ties go to the
			// later one.
			if (!top || c.transform.position.z <= top.transform.position.z)
				top = c;
		}
		return top;
	}
}
