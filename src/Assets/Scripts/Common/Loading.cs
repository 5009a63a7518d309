/*
 * Loading screen that survives the scene change. It waits the delays, loads the scene, then polls
 * each frame until a different game page has finished preloading. It then fades its cover out over
 * 0.3 s, destroys itself and sends OnLoadingRemoved to that page.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;

public class Loading : MonoBehaviour
{
	public static Loading current;

	public Image cover;
	[HideInInspector]
	public bool isLaunchLoading;
	[HideInInspector]
	public float nextDelay;

	string m_SceneName;
	float m_Delay;

	public static Loading Create(string sceneName, float delay)
	{
		var go = Instantiate(Resources.Load<GameObject>("Loading"));
		DontDestroyOnLoad(go);
		current = go.GetComponent<Loading>();
		current.m_SceneName = sceneName;
		current.m_Delay = delay;
		return current;
	}

	IEnumerator Start()
	{
		var oldPage = GamePageManager.gamePageInstance;
		yield return new WaitForSeconds(m_Delay);
		if (isLaunchLoading)
			yield return new WaitForSeconds(nextDelay);
		SceneManager.LoadScene(m_SceneName);
		var page = GamePageManager.gamePageInstance;
		while (page == null || page == oldPage || !page.isPreloaded)
		{
			yield return null;
			page = GamePageManager.gamePageInstance;
		}
		yield return cover.DOFade(0, 0.3f).WaitForCompletion();
		// Cleared before the message, so the page sees no loading screen.
		current = null;
		Destroy(gameObject);
		page.SendMessage("OnLoadingRemoved");
	}
}
