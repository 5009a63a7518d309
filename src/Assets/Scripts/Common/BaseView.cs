/*
 * Preloads every png and jpg under the listed StreamingAssets folders into static texture and
 * sprite caches shared by all views. It then sets isPreloaded, calls PreLoadComplete and raises
 * OnPreloaded. It also loads single sprites by relative path into a SpriteRenderer or an Image.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Puzzle3.Util;

public class BaseView : MonoBehaviour
{
	public static Dictionary<string, Sprite> loadedSprite = new Dictionary<string, Sprite>();
	public static Dictionary<string, Texture2D> loadedTexture2D = new Dictionary<string, Texture2D>();

	public string[] preloadFolders = new string[0];
	[HideInInspector]
	public bool isPreloaded;
	public event Action OnPreloaded;

	public void StartPreLoad()
	{
		StartCoroutine(PreLoad());
	}

	IEnumerator PreLoad()
	{
		var root = Application.streamingAssetsPath + "/";
		foreach (var folder in preloadFolders)
		{
			if (!Directory.Exists(root + folder))
				continue;
			foreach (var file in Directory.GetFiles(root + folder, "*", SearchOption.AllDirectories))
			{
				// Cache keys are relative to StreamingAssets and use forward slashes, so a file at
				// root plus Faces\a.png gets the key Faces/a.png.
				var path = file.Substring(root.Length).Replace('\\', '/');
				// A cached file loads again only if its texture or sprite has been destroyed; both
				// entries are always written together.
				if (!(path.EndsWith(".png") || path.EndsWith(".jpg")) || loadedTexture2D.ContainsKey(path) && loadedTexture2D[path] && loadedSprite[path])
					continue;
				var www = new WWW(FileUtil.streamingAssetPath + path);
				yield return www;
				var texture = www.texture;
				texture.name = path;
				loadedTexture2D[path] = texture;
				loadedSprite[path] = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.one * 0.5f);
				www.Dispose();
			}
		}
		// With nothing to load, the coroutine never yields, so completion runs inside the
		// StartPreLoad call itself.
		isPreloaded = true;
		PreLoadComplete();
		if (OnPreloaded != null)
			OnPreloaded();
	}

	protected virtual void PreLoadComplete()
	{
	}

	protected IEnumerator LoadSpriteAndReplace(string url, SpriteRenderer sr, Action<Texture2D> callBack = null)
	{
		return LoadSprite(url, sprite => sr.sprite = sprite, callBack);
	}

	protected IEnumerator LoadSpriteAndReplace(string url, Image sr, Action<Texture2D> callBack = null)
	{
		return LoadSprite(url, sprite => sr.sprite = sprite, callBack);
	}

	IEnumerator LoadSprite(string url, Action<Sprite> replace, Action<Texture2D> callBack)
	{
		var www = new WWW(FileUtil.streamingAssetPath + url);
		yield return www;
		Texture2D texture = null;
		// On a failed load the target keeps its sprite and the callback receives null.
		if (string.IsNullOrEmpty(www.error))
		{
			texture = www.texture;
			texture.name = url;
			replace(Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.one * 0.5f));
		}
		if (callBack != null)
			callBack(texture);
		www.Dispose();
	}

	protected virtual void OnDestroy()
	{
	}
}
