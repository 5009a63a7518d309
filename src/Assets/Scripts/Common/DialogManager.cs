/*
 * Shows numbered dialog images with voice lines from an XML list. GetInstance builds a canvas
 * scaled to 0.01 that holds one hidden 600 by 200 image. InitDialog reads the image and voice
 * paths of each dialog element. ShowDialog hides the previous entry, loads the image from
 * StreamingAssets and plays the voice through AudioManager.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using UnityEngine;
using UnityEngine.UI;
using Puzzle3.Util;

public class DialogManager : MonoBehaviour
{
	static DialogManager s_Instance;

	Image m_Image;
	List<string[]> m_Dialogs = new List<string[]>();
	string m_Voice;

	public static DialogManager GetInstance()
	{
		// The object is not kept across scene loads; after a load, Unity's null check treats the
		// destroyed instance as null, so a new one is built.
		if (s_Instance == null)
		{
			var go = new GameObject("DialogManager", typeof(RectTransform));
			go.transform.localScale = Vector3.one * 0.01f;
			go.AddComponent<Canvas>().sortingOrder = 5;
			var image = new GameObject("Dialog", typeof(RectTransform));
			image.transform.SetParent(go.transform, false);
			(image.transform as RectTransform).sizeDelta = new Vector2(600, 200);
			s_Instance = go.AddComponent<DialogManager>();
			s_Instance.m_Image = image.AddComponent<Image>();
			s_Instance.m_Image.raycastTarget = false;
			image.SetActive(false);
		}
		return s_Instance;
	}

	public void InitDialog(string xmlPath)
	{
		m_Dialogs.Clear();
		var xml = XDocument.Parse(File.ReadAllText(Application.streamingAssetsPath + "/" + xmlPath));
		foreach (var dialog in xml.Root.Elements("dialog"))
			m_Dialogs.Add(new[] { (string)dialog.Attribute("image"), (string)dialog.Attribute("voice") });
	}

	public void SetActive(bool active)
	{
		gameObject.SetActive(active);
	}

	public void ShowDialog(int index)
	{
		HideAll();
		StartCoroutine(LoadDialogImage(m_Dialogs[index][0]));
		m_Voice = m_Dialogs[index][1];
		AudioManager.Instance.PlayMusic(m_Voice);
	}

	IEnumerator LoadDialogImage(string path)
	{
		var www = new WWW(FileUtil.streamingAssetPath + path);
		yield return www;
		var texture = www.texture;
		m_Image.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.one * 0.5f);
		m_Image.gameObject.SetActive(true);
		www.Dispose();
	}

	public void HideAll()
	{
		// This also stops an image load still in flight, so an old image cannot appear after a
		// newer dialog has started.
		StopAllCoroutines();
		m_Image.gameObject.SetActive(false);
		if (m_Voice != null)
			AudioManager.Instance.StopMusicByPath(m_Voice);
	}
}
