/*
 * Checks whether the first touch, or the mouse pointer when there are no touches, is over a UI
 * object.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public static class InputUtil
{
	public static bool CheckMouseOnUI()
	{
		if (Input.touchCount > 0)
			return EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId);
		return EventSystem.current.IsPointerOverGameObject();
	}
}
