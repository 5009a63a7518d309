/*
 * Starts the view preload in Start; sharedData is static and shared by every page.
 */
using System.Collections.Generic;

public class BasePageManager : BaseView
{
	public static Dictionary<string, object> sharedData = new Dictionary<string, object>();

	protected virtual void Start()
	{
		StartPreLoad();
	}
}
