using UnityEngine.EventSystems;

public static class InputUtil
{
	public static bool CheckMouseOnUI()
	{
		return EventSystem.current.IsPointerOverGameObject();
	}
}
