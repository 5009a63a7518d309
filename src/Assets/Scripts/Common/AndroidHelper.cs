/*
 * Each call returns a new handle to the named Java class.
 */
using UnityEngine;

public static class AndroidHelper
{
	public static AndroidJavaClass getIapManagerAndroidObject()
	{
		return new AndroidJavaClass("com.game.iap.IapManager");
	}
}
