/*
 * Lazily created plain singleton whose QuitGame asks the application to quit.
 */
using UnityEngine;

public class PluginManager
{
	static PluginManager s_Instance;

	public static PluginManager Instance
	{
		get
		{
			if (s_Instance == null)
				s_Instance = new PluginManager();
			return s_Instance;
		}
	}

	public void QuitGame()
	{
		Application.Quit();
	}
}
