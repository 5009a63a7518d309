/*
 * Plays a three-page intro: typed title text, page animations, voice tracks and timed captions,
 * then it loads "MapPage". m_Step records the page in progress. ShowPage2 and ShowPage3 run only
 * when m_Step is lower than their own page, so each page starts at most once whether it is reached
 * by its timer or by Skip. The skip button is shown again on every page and calls Skip after a
 * delay. Init caches the page materials' textures, PreLoadComplete replaces them with loaded ones,
 * and OnDisable puts the cached ones back.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using DG.Tweening;
using Puzzle3.Util;
using Spine.Unity;

public class StoryPageManager : GamePageManager
{

	[Space]
	public Transform gameView;
	public Text txtInfo;
	public RawImage txtTop;
	public Animator page1;
	public SkeletonAnimation page2;
	public SkeletonAnimation page3;

	public Image m_Mask;
	public Image btnSkip;

	//Animation Materials
	[Space]
	//Page1 Animation
	public Material m_Page1AnimationMat;
	Texture m_CachedPage1AnimationTex;
	//Page2 Animation
	public Material m_Page2AnimationMat;
	Texture m_CachedPage2AnimationTex;
	//Page3 Animation
	public Material m_Page3AnimationMat;
	Texture m_CachedPage3AnimationTex;

	public SpriteRenderer m_Page3Bg;
	public Text m_TextInfo;

	/// <summary>
	/// 1, 2 or 3. The page coroutines only ever raise it.
	/// </summary>
	int m_Step = 1;

	#region implemented abstract members of GamePageManager

	void Awake ()
	{
		m_TextInfo.gameObject.SetActive (false);
	}

	/// <summary>
	/// The cache must be taken before PreLoadComplete overwrites the textures, or OnDisable would
	/// restore the loaded ones. The skip button stays at scale zero until ShowSkip.
	/// </summary>
	protected override void Init ()
	{
		m_CachedPage1AnimationTex = m_Page1AnimationMat.mainTexture;
		m_CachedPage2AnimationTex = m_Page2AnimationMat.mainTexture;
		m_CachedPage3AnimationTex = m_Page3AnimationMat.mainTexture;
		btnSkip.transform.localScale = Vector3.zero;
	}

	protected override void OnLoadingRemoved ()
	{
		ModuleManager.Instance.EnterModule ("comb1.0_noncore_storypicture", false);
		StartCoroutine (ShowPage1 ());
	}

	protected override void PreLoadComplete ()
	{
		base.PreLoadComplete ();
		//Page1 Animation
		m_Page1AnimationMat.mainTexture = BasePageManager.loadedTexture2D ["StoryPage/Page1.png"];
		//Page2 Animation
		m_Page2AnimationMat.mainTexture = BasePageManager.loadedTexture2D ["StoryPage/Page2.png"];
		//Page3 Animation
		m_Page3AnimationMat.mainTexture = BasePageManager.loadedTexture2D ["StoryPage/Page3.png"];
		m_Page3Bg.sprite = BasePageManager.loadedSprite ["StoryPage/Page3Bg.jpg"];

	}
	#endregion

	#region Show Page Animations

	IEnumerator ShowPage1 ()
	{
		m_Step = 1;
		AudioManager.Instance.PlaySoundEffect ("Story/femalepreviously");
		AudioManager.Instance.PlayMusic ("UI/Type", 1f, true, true);
		// Typing runs from 0.4s to 2.2s and stops the typing loop when it completes. The 3s wait
		// below leaves it time to finish before the text is cleared.
		txtInfo.DOText ("MOD By Sampleuser -board.example-", 1.8f).SetDelay (0.4f).OnComplete (() => {
			AudioManager.Instance.StopMusicByPath ("UI/Type");
		});
		yield return new WaitForSeconds (3f);
		txtInfo.DOKill (false);
		txtInfo.text = string.Empty;
		txtInfo.gameObject.SetActive (false);

		m_Mask.DOFade (0, 0.2f).OnComplete (() => {
			m_Mask.gameObject.SetActive (false);
		});
		// A page becomes visible when its scale is set back to one.
		page1.transform.localScale = Vector3.one;
		page1.Play ("animation");
		yield return new WaitForSeconds (0.5f);
		AudioManager.Instance.PlayMusic ("Story/ashley1");
		// The caption and the wait after it both last 8.5s, so the caption clears just as page 2
		// starts.
		StartCoroutine (ShowTextInfo ("My name is Ashley Collins. I am pretty, I am rich, I think I am the modern version of princess-- I have it all!", 8.5f));
		ShowSkip ();
		yield return new WaitForSeconds (8.5f);

		StartCoroutine (ShowPage2 ());
	}

	void ShowSkip ()
	{
		btnSkip.gameObject.SetActive (true);
		btnSkip.transform.DOKill (false);
		btnSkip.raycastTarget = false;
		btnSkip.transform.localScale = Vector3.zero;
		// Taps are off during the 0.5s pop-in and are turned on when it ends. The button then
		// pulses between 1 and 1.2 without end until HideSkipAndText kills the tween.
		btnSkip.transform.DOScale (1f, 0.5f).SetEase (Ease.OutBack).OnComplete (delegate() {
			btnSkip.transform.DOScale (1.2f, 1.5f).SetEase (Ease.Linear).SetLoops (-1, LoopType.Yoyo);
			btnSkip.raycastTarget = true;
		});
	}

	void HideSkipAndText ()
	{
		btnSkip.transform.DOKill (false);
		btnSkip.transform.localScale = Vector3.zero;
		btnSkip.gameObject.SetActive (false);
		txtTop.gameObject.SetActive (false);
	}

	IEnumerator ShowPage2 ()
	{
		// The guard makes a late call do nothing once page 2 or a later page has started.
		if (m_Step < 2) {
			m_Step = 2;
			AudioManager.Instance.StopMusicByPath ("Story/ashley1");
			HideSkipAndText ();
			page2.transform.localScale = Vector3.one;
			page2.AnimationName = "animation";
			// The previous page is removed only once the next one is showing.
			if (page1 != null) {
				DestroyImmediate (page1.gameObject);
			}
			AudioManager.Instance.PlayMusic ("Story/ashley2");
			StartCoroutine (ShowTextInfo ("To be frank, I am not a “good girl”. I used to have a huge crush on my BFF's boyfriend and they broke up because of me.", 8f));
			ShowSkip ();
			yield return new WaitForSeconds (8f);
			// Page 2 shows two captions in a row, 8s and then 4s, for 12s in total.
			StartCoroutine (ShowTextInfo ("I am a little upset, but I think it's not my fault.", 4f));
			yield return new WaitForSeconds (4f);
			StartCoroutine (ShowPage3 ());
		}
	}

	IEnumerator ShowPage3 ()
	{
		if (m_Step < 3) {
			m_Step = 3;
			AudioManager.Instance.StopMusicByPath ("Story/ashley2");
			HideSkipAndText ();
			page3.transform.localScale = Vector3.one;
			page3.AnimationName = "animation";
			if (page2 != null) {
				DestroyImmediate (page2.gameObject);
			}
			StartCoroutine (ShowTextInfo ("I would never imagine that one day my life would change like this. Sometimes I think it is retribution.", 6f));
			AudioManager.Instance.PlayMusic ("Story/ashley3");
			ShowSkip ();
			yield return new WaitForSeconds (6f);
			StartCoroutine (ShowTextInfo ("What happened to me? It's all because I went to a pool party that day……", 5f));
			yield return new WaitForSeconds (5f);
			AudioManager.Instance.StopMusicByPath ("Story/ashley3");

			// The mask fades back to full opacity and the title text returns for the closing line.
			// Typing runs from 0.4s to 3.0s, which matches the 3s wait before the map loads.
			m_Mask.gameObject.SetActive (true);
			txtInfo.gameObject.SetActive (true);
			m_Mask.DOFade (1, 0.2f);
			yield return new WaitForSeconds (0.9f);
			AudioManager.Instance.PlayMusic ("Story/ashley4");
			AudioManager.Instance.PlayMusic ("UI/Type", 1f, true, true);
			txtInfo.DOText ("And this is what's happen that day...", 2.6f).SetDelay (0.4f).OnComplete (() => {
				AudioManager.Instance.StopMusicByPath ("UI/Type");
			});
			yield return new WaitForSeconds (3f);
			Loading.Create ("MapPage", 0f);
		}
	}

	#endregion

	public void OnClickSkip ()
	{
		btnSkip.raycastTarget = false;
		// Taps are off until ShowSkip re-arms them, so repeated taps cannot queue several Skip
		// calls. Skip is invoked by name after 0.6s.
		Invoke ("Skip", 0.6f);
	}

	void Skip ()
	{
		// StopAllCoroutines also stops any running ShowTextInfo before its cleanup, so the old
		// caption stays until the next page's first caption replaces it.
		if (m_Step == 1) {
			StopAllCoroutines ();
			StartCoroutine (ShowPage2 ());
		} else if (m_Step == 2) {
			StopAllCoroutines ();
			StartCoroutine (ShowPage3 ());
		} else {
			// On the last page, every voice track and the typing loop are stopped before the map
			// loads.
			AudioManager.Instance.StopMusicByPath ("Story/ashley1");
			AudioManager.Instance.StopMusicByPath ("Story/ashley2");
			AudioManager.Instance.StopMusicByPath ("Story/ashley3");
			AudioManager.Instance.StopMusicByPath ("Story/ashley4");
			AudioManager.Instance.StopMusicByPath ("UI/Type");
			Loading.Create ("MapPage", 0f);
		}
	}

	protected override void OnDestroy ()
	{
		base.OnDestroy ();
	}

	void OnDisable ()
	{
		//Page1
		if (m_CachedPage1AnimationTex != null && m_Page1AnimationMat != null) {
			m_Page1AnimationMat.mainTexture = m_CachedPage1AnimationTex;
		}
		//Page2
		if (m_CachedPage2AnimationTex != null && m_Page2AnimationMat != null) {
			m_Page2AnimationMat.mainTexture = m_CachedPage2AnimationTex;
		}
		//Page3
		if (m_CachedPage3AnimationTex != null && m_Page3AnimationMat != null) {
			m_Page3AnimationMat.mainTexture = m_CachedPage3AnimationTex;
		}
	}

	#region Functions

	/// <summary>
	/// Loads a file from the streaming assets path. Once the request is done, it destroys the
	/// image's current texture. On success it assigns the new non-readable texture, set to repeat
	/// and named after the url, and passes it to the callback; on error the callback receives null.
	/// The request is disposed in every case.
	/// </summary>
	protected IEnumerator LoadSpriteAndReplace (string url, RawImage sr, System.Action<Texture2D> callBack = null)
	{
		var www = new WWW (FileUtil.streamingAssetPath + url);
		yield return www;
		if (www.isDone) {
			if (sr != null && sr.texture != null) {
				DestroyImmediate (sr.texture, false);
			}
			if (string.IsNullOrEmpty (www.error)) {
				var texture = www.textureNonReadable;
				texture.wrapMode = TextureWrapMode.Repeat;
				sr.texture = texture;
				texture.name = url;
				if (callBack != null) {
					callBack (texture);
				}
			} else {
				if (callBack != null) {
					callBack (null);
				}
			}
		}
		www.Dispose ();
	}

	/// <summary>
	/// Shows a caption, waits for the duration, then clears it and hides it.
	/// </summary>
	public IEnumerator ShowTextInfo (string text, float duration) {
		m_TextInfo.gameObject.SetActive (true);
		m_TextInfo.text = text;
		yield return new WaitForSeconds (duration);
		m_TextInfo.text = string.Empty;
		m_TextInfo.gameObject.SetActive (false);
	}

	#endregion

}
