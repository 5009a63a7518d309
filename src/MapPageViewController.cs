/*
 * Runs the level-select map. Each child of roadLvs is a level marker in order, so child i is level
 * i+1, and sign is a marker placed over the current level. Awake hides every marker and enables
 * the unlocked ones. Init swaps each material's texture for a loaded one, keeping the original for
 * OnDisable to restore, and reads a newly unlocked level from shared data so ShowAnim can reveal
 * it after the markers pop in. A tap queues the markers between the current level and the tapped
 * one, Move walks the sign across them, and LoadNextLv saves the level and starts loading its
 * scene.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using System.Collections.Generic;
using Puzzle3.Util;

public class MapPageViewController : MonoBehaviour
{
	public Transform container;
	public Transform animsContainer;
	public SpriteRenderer bg;
	public Transform roadLvs;
	public Sprite mapStatusGray;
	public Sprite mapStatusUnlocked;
	public Sprite mapStatusCurrent;
	public Sprite mapStatusClick;

	public Transform sign;

	/// <summary>
	/// Set by Init from shared data and read by ShowAnim, which reveals that level once the markers
	/// have appeared.
	/// </summary>
	bool m_HaveUnlockMap;
	int m_CurrentUnlockMap;
	/// <summary>
	/// Both levels are 1-based, so level 3 is roadLvs child index 2.
	/// </summary>
	int m_CurrentLv;
	int m_NextLv;

	//Animation Materials
	public Material m_House1AnimationMat;
	public Material m_House2AnimationMat;
	public Material m_House3AnimationMat;
	public Material m_Pool1AnimationMat;
	public Material m_Pool2AnimationMat;
	public Material m_WaterAnimationMat;
	//Caches
	public Texture m_CachedHouse1AnimationTex;
	public Texture m_CachedHouse2AnimationTex;
	public Texture m_CachedHouse3AnimationTex;
	public Texture m_CachedPool1AnimationTex;
	public Texture m_CachedPool2AnimationTex;
	public Texture m_CachedWaterAnimationTex;

	void Awake()
	{
		// Every marker starts at scale zero so ShowAnim can grow each one in.
		for (int i = 0; i < roadLvs.childCount; i++) {
			var child = roadLvs.GetChild (i);
			child.localScale = Vector3.zero;
		}
		// Only the first n markers get the unlocked sprite and an enabled collider, so n must not
		// exceed the child count or GetChild fails.
		var n = UnlockManager.instance.GetUnlockMapLevel ();
		for (int i = 0; i < n; i++) {
			var child = roadLvs.GetChild (i);
			child.GetComponent<SpriteRenderer> ().sprite = mapStatusUnlocked;
			child.GetComponent<Collider2D> ().enabled = true;
		}
		sign.localScale = Vector3.zero;
		m_CurrentLv = UnlockManager.currentLv;
		sign.position = roadLvs.GetChild (m_CurrentLv - 1).position;
	}


	public void Init ()
	{
		// The original textures are kept before being overwritten. OnDisable restores only the
		// caches that are non-null, so nothing is restored if Init never ran.
		m_CachedHouse1AnimationTex = m_House1AnimationMat.mainTexture;
		m_CachedHouse2AnimationTex = m_House2AnimationMat.mainTexture;
		m_CachedHouse3AnimationTex = m_House3AnimationMat.mainTexture;
		m_CachedPool1AnimationTex = m_Pool1AnimationMat.mainTexture;
		m_CachedPool2AnimationTex = m_Pool2AnimationMat.mainTexture;
		m_CachedWaterAnimationTex = m_WaterAnimationMat.mainTexture;

		m_House1AnimationMat.mainTexture = BasePageManager.loadedTexture2D ["MapPage/House1.png"];
		m_House2AnimationMat.mainTexture = BasePageManager.loadedTexture2D ["MapPage/House2.png"];
		m_House3AnimationMat.mainTexture = BasePageManager.loadedTexture2D ["MapPage/House3.png"];
		m_Pool1AnimationMat.mainTexture = BasePageManager.loadedTexture2D ["MapPage/Pool1.png"];
		m_Pool2AnimationMat.mainTexture = BasePageManager.loadedTexture2D ["MapPage/Pool2.png"];
		m_WaterAnimationMat.mainTexture = BasePageManager.loadedTexture2D ["MapPage/Water.png"];

		bg.sprite = BasePageManager.loadedSprite ["MapPage/bj.jpg"];
		// Replaces the unlocked sprite Awake gave the current level's marker.
		roadLvs.GetChild (UnlockManager.currentLv - 1).GetComponent<SpriteRenderer> ().sprite = mapStatusCurrent;

		// The key is removed once read, so a later visit to the map does not repeat the reveal.
		// Until ShowAnim runs, the marker stays gray and cannot be clicked.
		if (BasePageManager.sharedData.ContainsKey ("UnlockedMap")) {
			m_CurrentUnlockMap = (int)BasePageManager.sharedData ["UnlockedMap"];
			BasePageManager.sharedData.Remove ("UnlockedMap");
			m_HaveUnlockMap = true;
			var child = roadLvs.GetChild (m_CurrentUnlockMap - 1);
			child.GetComponent<SpriteRenderer> ().sprite = mapStatusGray;
			child.GetComponent<Collider2D> ().enabled = false;
		}
	}

	public IEnumerator ShowAnim ()
	{
		var childCount = roadLvs.childCount;
		// Each marker starts growing 0.1s after the one before it, so with 20 markers the reveal
		// below begins after 2s.
		for (int i = 0; i < childCount; i++) {
			var child = roadLvs.GetChild (i);
			child.DOScale (0.5f, 0.5f).SetEase (Ease.OutBack);
			yield return new WaitForSeconds (0.1f);
		}
		if (m_HaveUnlockMap) {
			var child = roadLvs.GetChild (m_CurrentUnlockMap - 1);
			child.GetComponent<SpriteRenderer> ().sprite = mapStatusUnlocked;
			child.GetComponent<Collider2D> ().enabled = true;
			// The particle is placed on the marker's first child, so each marker needs at least
			// one child.
			MapPageManager.Instance.togetherParticle.transform.position = child.GetChild (0).position;
			MapPageManager.Instance.togetherParticle.Play ();
			AudioManager.Instance.PlaySoundEffect ("UI/shiny");
		}
		AudioManager.Instance.PlaySoundEffect ("UI/show");
		sign.DOScale (0.5f, 0.4f).SetEase (Ease.OutBack);
	}

	void OnClick (SpriteLayerInputManager.TouchEvent evt)
	{
		BlockLayer.Show ("BlockLayer2");
		AudioManager.Instance.PlaySoundEffect ("UI/hd_fx_sys_itemplus");
		// The tapped object's name is read with its first character dropped, so a marker named
		// "L7" means level 7. A name whose remainder is not an integer makes int.Parse throw.
		m_NextLv = int.Parse (evt.pointerOnObject.name.Substring (1));

		MapPageManager.Instance.togetherParticle.transform.position = evt.pointerOnObject.transform.GetChild (0).position;
		MapPageManager.Instance.togetherParticle.Play ();

		Sequence s = DOTween.Sequence ();
		// Squash and stretch around the 0.5 rest scale: it goes to 0.63×0.37 for 0.125s, then to
		// 0.37×0.63 for 0.125s, then back to 0.5 over about 0.167s.
		Vector3 old = new Vector3 (0.5f, 0.5f, 1f);
		float diff = 0.13f;
		float time = 0.5f;
		s.Append (evt.pointerOnObject.transform.DOScale (new Vector3 (old.x + diff, old.y - diff, 1f), time / 4f));
		s.Append (evt.pointerOnObject.transform.DOScale (new Vector3 (old.x - diff, old.y + diff, 1f), time / 4f));
		s.Append (evt.pointerOnObject.transform.DOScale (new Vector3 (old.x, old.y, 1f), time / 3f));
		s.Play ();

		// Tapping the current level loads it straight away, without moving the sign.
		if (m_NextLv == m_CurrentLv) {
			roadLvs.GetChild (m_NextLv - 1).GetComponent<SpriteRenderer> ().sprite = mapStatusClick;
			LoadNextLv ();
			return;
		}
		// Child indices from-1 through to-1 are queued, so going from level 2 to level 5 queues
		// levels 2, 3, 4 and 5. The list is reversed when moving back so the walk still starts at
		// the current level.
		var from = Mathf.Min (m_CurrentLv, m_NextLv);
		var to = Mathf.Max (m_CurrentLv, m_NextLv);
		m_PathNodes.Clear ();
		for (int i = from - 1; i < to; i++) {
			var child = roadLvs.GetChild (i);
			m_PathNodes.Add (child);
		}
		if (m_NextLv < m_CurrentLv) {
			m_PathNodes.Reverse ();
		}
		roadLvs.GetChild (m_CurrentLv - 1).GetComponent<SpriteRenderer> ().sprite = mapStatusUnlocked;
		StartCoroutine (Move ());
	}

	/// <summary>
	/// Markers the sign still has to visit. Move takes them from the front.
	/// </summary>
	List<Transform> m_PathNodes = new List<Transform> ();

	/// <summary>
	/// Each call moves the sign to one node over 0.5s and then starts a new coroutine for the rest,
	/// so four nodes take about 2s. When the list is empty, m_NextLv becomes the current level and
	/// loading begins.
	/// </summary>
	IEnumerator Move ()
	{
		if (m_PathNodes.Count > 0) {
			var node = m_PathNodes [0];
			m_PathNodes.RemoveAt (0);

			// Kills every tween on the sign, including a scale-in still running from ShowAnim, so
			// it cannot compete with the move.
			sign.DOKill (false);
			yield return sign.DOMove (node.position, 0.5f).SetEase (Ease.Linear).WaitForCompletion ();
			StartCoroutine (Move ());
		} else {
			m_CurrentLv = m_NextLv;
			roadLvs.GetChild (m_NextLv - 1).GetComponent<SpriteRenderer> ().sprite = mapStatusClick;
			LoadNextLv ();
		}
	}

	void LoadNextLv ()
	{
		string level;
		// A level number beyond the name list loads the first entry, so with 10 names level 11
		// loads entry 0. The saved level is still m_NextLv.
		if (m_NextLv > UnlockManager.LEVEL_NAME_LIST.Length) {
			level = UnlockManager.LEVEL_NAME_LIST [0];
		} else {
			level = UnlockManager.LEVEL_NAME_LIST [m_NextLv - 1];
		}

		UnlockManager.currentLv = m_NextLv;
		UnlockManager.instance.SaveCurrentlv ();
		// The map zooms to 1.3 over 3s while the loading starts.
		container.DOScale (1.3f, 3f);
		Loading.Create (level, 1f);
	}

	void OnDisable ()
	{
		// Each material gets its own texture back so it no longer points at the loaded one after
		// this page is disabled.
		if (m_CachedHouse1AnimationTex != null && m_House1AnimationMat != null) {
			m_House1AnimationMat.mainTexture = m_CachedHouse1AnimationTex;
		}
		if (m_CachedHouse2AnimationTex != null && m_House2AnimationMat != null) {
			m_House2AnimationMat.mainTexture = m_CachedHouse2AnimationTex;
		}
		if (m_CachedHouse3AnimationTex != null && m_House3AnimationMat != null) {
			m_House3AnimationMat.mainTexture = m_CachedHouse3AnimationTex;
		}
		if (m_CachedPool1AnimationTex != null && m_Pool1AnimationMat != null) {
			m_Pool1AnimationMat.mainTexture = m_CachedPool1AnimationTex;
		}
		if (m_CachedPool2AnimationTex != null && m_Pool2AnimationMat != null) {
			m_Pool2AnimationMat.mainTexture = m_CachedPool2AnimationTex;
		}
		if (m_CachedWaterAnimationTex != null && m_WaterAnimationMat != null) {
			m_WaterAnimationMat.mainTexture = m_CachedWaterAnimationTex;
		}
	}
}
