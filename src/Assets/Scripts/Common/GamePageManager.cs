/*
 * Base for level pages. Start registers the page as the static current page, subscribes to unlock
 * broadcasts, applies purchases already made, then starts the preload. After the preload it calls
 * Init. If no loading screen is up it calls OnLoadingRemoved directly; otherwise Loading sends
 * that message after its fade. It also holds a level behind the purchase popup, runs the
 * level-complete sequence, and plays random sounds without repeats.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class GamePageManager : BasePageManager
{
	public static GamePageManager gamePageInstance;

	[HideInInspector]
	public bool STEP_1, STEP_2, STEP_3, STEP_4, STEP_5;
	[Space]
	public ParticleSystem quanpingParticle;
	public ParticleSystem quanpingsmallParticle;
	public ParticleSystem togetherParticle;
	public ParticleSystem levelfinishParticle;

	string[] m_Sounds = new string[0];
	Dictionary<string, List<string>> m_PlayedSounds = new Dictionary<string, List<string>>();
	Action m_SceneUnlocked;

	protected abstract void Init();

	protected abstract void OnLoadingRemoved();

	protected virtual void OnUnlockContents()
	{
	}

	protected virtual void OnUnlockLevels()
	{
	}

	protected override void Start()
	{
		gamePageInstance = this;
		Messenger.AddListener("event_unlock_content", OnUnlockContents);
		Messenger.AddListener("event_unlock_level", OnUnlockLevels);
		if (UnlockManager.instance.IsBought(IapPopUp.IapShopType.All_Content))
			OnUnlockContents();
		if (UnlockManager.instance.IsBought(IapPopUp.IapShopType.Full_Level))
			OnUnlockLevels();
		base.Start();
	}

	protected override void PreLoadComplete()
	{
		base.PreLoadComplete();
		Init();
		if (Loading.current == null)
			OnLoadingRemoved();
	}

	protected override void OnDestroy()
	{
		Messenger.RemoveListener("event_unlock_content", OnUnlockContents);
		Messenger.RemoveListener("event_unlock_level", OnUnlockLevels);
		Messenger.RemoveListener("event_unlock_level", m_SceneUnlocked);
		base.OnDestroy();
	}

	public void ShowSceneLock(string levelName, Action onUnlocked)
	{
		if (UnlockManager.instance.IsLevelOpen(levelName))
		{
			onUnlocked();
			return;
		}
		// The handler unsubscribes itself before running, so one purchase triggers the callback
		// once. Removing it mid-broadcast is harmless because the delegate list being invoked does
		// not change.
		m_SceneUnlocked = () =>
		{
			Messenger.RemoveListener("event_unlock_level", m_SceneUnlocked);
			onUnlocked();
		};
		Messenger.AddListener("event_unlock_level", m_SceneUnlocked);
		BasePopUp.Show<IapPopUp>("IapPopUp").shopType = IapPopUp.IapShopType.Full_Level;
	}

	// The level is done: the next map level opened (when there is one and it is still closed), the count saved, the present shown.
	protected IEnumerator ShowLevelComplete(int nextMapLevel)
	{
		BlockLayer.Show("BlockLayer2");
		yield return new WaitForSeconds(0.5f);
		if (UnlockManager.instance.GetUnlockMapLevel() < nextMapLevel)
		{
			sharedData["UnlockedMap"] = nextMapLevel;
			UnlockManager.instance.SetMapLevel(nextMapLevel);
		}
		UnlockManager.instance.SaveLvCompleteCount();
		AudioManager.Instance.PlaySoundEffect("UI/MagicWand", 1f);
		levelfinishParticle.Play();
		yield return new WaitForSeconds(2f);
		BlockLayer.Remove();
		BasePopUp.Show<PresentPopupController>("PresentPopup");
	}

	public void SetSounds(string[] sounds)
	{
		m_Sounds = sounds;
	}

	public void PlayRandomSound(string key = "default")
	{
		if (m_Sounds.Length == 0)
			return;
		if (!m_PlayedSounds.ContainsKey(key))
			m_PlayedSounds[key] = new List<string>();
		var played = m_PlayedSounds[key];
		// Each key picks from the sounds it has not yet played; with a, b and c, where a and c are
		// played, only b can follow. Once all have played, the history clears, so the last sound
		// can repeat at once.
		var left = Array.FindAll(m_Sounds, s => !played.Contains(s));
		if (left.Length == 0)
		{
			played.Clear();
			left = m_Sounds;
		}
		var sound = left[UnityEngine.Random.Range(0, left.Length)];
		played.Add(sound);
		AudioManager.Instance.PlaySoundEffect(sound);
	}

	public void ResetSoundRandCount(string key)
	{
		// The next call with this key starts a fresh history.
		m_PlayedSounds.Remove(key);
	}
}
